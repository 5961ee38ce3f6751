/*
 * Opens a chunked transfer and announces its id, file name, total size, chunk size, chunk count
 * and MIME type.
 */
namespace SolreLia.Models;

public sealed class FileTransferStartMessage : ApiMessage
{
    public string? TransferId { get; set; }

    public string? FileName { get; set; }

    public long? FileSize { get; set; }

    public int? ChunkSize { get; set; }

    public int? TotalChunks { get; set; }

    public string? MimeType { get; set; }
}
