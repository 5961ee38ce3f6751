/*
 * Single-message file transfer carrying a name, a size, an id and the whole file data as a string.
 */
namespace SolreLia.Models;

public sealed class FileTransferMessage : ApiMessage
{
    public string? FileName { get; set; }

    public long? FileSize { get; set; }

    public string? TransferId { get; set; }

    public string? FileData { get; set; }
}
