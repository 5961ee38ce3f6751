using System.Text.Json.Serialization;

namespace SolreLia.Models;

/// <summary>
/// The installer of an update: where to download it, and the size and SHA-256 it must match.
/// </summary>
public sealed class UpdateAsset
{
    [JsonPropertyName("download_url")]
    public string? DownloadUrl { get; set; }

    [JsonPropertyName("file_size")]
    public long FileSize { get; set; }

    public string? Sha256 { get; set; }
}
