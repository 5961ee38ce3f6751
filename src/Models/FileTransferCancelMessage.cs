/*
 * Asks to stop the transfer with the given id, with an optional reason.
 */
namespace SolreLia.Models;

public sealed class FileTransferCancelMessage : ApiMessage
{
    public string? TransferId { get; set; }

    public string? Reason { get; set; }
}
