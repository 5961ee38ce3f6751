/*
 * Marks the end of the chunked transfer with the given id.
 */
namespace SolreLia.Models;

public sealed class FileTransferEndMessage : ApiMessage
{
    public string? TransferId { get; set; }
}
