/*
 * One sequence step: a type plus an optional value, key, millisecond count, button and modifier
 * list.
 */
namespace SolreLia.Models;

public sealed class SequenceAction
{
    public string? Type { get; set; }

    public string? Value { get; set; }

    public string? Key { get; set; }

    public int? Ms { get; set; }

    public string? Button { get; set; }

    public List<string>? Modifiers { get; set; }
}
