/*
 * Request that carries the actions to run and an optional line break mode name.
 */
namespace SolreLia.Models;

public sealed class ExecuteSequenceMessage : ApiMessage
{
    public string? LineBreakMode { get; set; }

    public List<SequenceAction> Sequence { get; set; } = new();
}
