/*
 * Outcome of running a sequence; FailedActionIndex is null when no index is set.
 */
namespace SolreLia.Models;

public sealed class SequenceExecutionResult
{
    public bool Success { get; init; }

    public string Message { get; init; } = string.Empty;

    public int ExecutedCount { get; init; }

    public int? FailedActionIndex { get; init; }
}
