/*
 * Reply that reports whether a sequence ran, with a message and a count.
 */
namespace SolreLia.Models;

public sealed class ExecuteResultMessage : ApiMessage
{
    public bool Success { get; set; }

    public string Message { get; set; } = string.Empty;

    public int ExecutedCount { get; set; }
}
