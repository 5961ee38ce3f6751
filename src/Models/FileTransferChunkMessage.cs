/*
 * One numbered piece of a chunked transfer, with its data carried as a string and its size.
 */
namespace SolreLia.Models;

public sealed class FileTransferChunkMessage : ApiMessage
{
    public string? TransferId { get; set; }

    public int? ChunkIndex { get; set; }

    public int? ChunkSize { get; set; }

    public string? ChunkData { get; set; }
}
