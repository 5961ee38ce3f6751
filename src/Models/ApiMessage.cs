/*
 * Envelope fields shared by every message type derived from this one.
 */
namespace SolreLia.Models;

public class ApiMessage
{
    public string? Type { get; set; }

    public string? RequestId { get; set; }

    public string? DeviceName { get; set; }

    public DateTimeOffset? SentAt { get; set; }
}
