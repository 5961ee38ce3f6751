/*
 * Release details read from the JSON keys released_at and release_note, both kept as strings.
 */
using System.Text.Json.Serialization;

namespace SolreLia.Models;

public sealed class UpdateRelease
{
    [JsonPropertyName("released_at")]
    public string? ReleasedAt { get; set; }

    [JsonPropertyName("release_note")]
    public string? ReleaseNote { get; set; }
}
