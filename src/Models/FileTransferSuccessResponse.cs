/*
 * Reply confirming a saved file, whose saved name is serialized under the JSON key
 * saved_file_name.
 */
using System.Text.Json.Serialization;

namespace SolreLia.Models;

public sealed class FileTransferSuccessResponse : ApiMessage
{
    public string? Status { get; set; }

    public string? Message { get; set; }

    [JsonPropertyName("saved_file_name")]
    public string? SavedFileName { get; set; }
}
