using System.Text.Json.Serialization;

namespace SolreLia.Models;

/// <summary>
/// The update server's reply; the server compares current_version and sets UpdateAvailable.
/// </summary>
public sealed class UpdateInfo
{
    [JsonPropertyName("update_available")]
    public bool UpdateAvailable { get; set; }

    [JsonPropertyName("latest_version")]
    public string? LatestVersion { get; set; }

    public UpdateRelease? Release { get; set; }

    public UpdateAsset? Asset { get; set; }
}
