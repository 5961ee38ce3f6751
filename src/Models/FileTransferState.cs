/*
 * Tracks one chunked file transfer in progress. The transfer's identity, file names, paths, sizes
 * and chunk count are fixed at construction. The next expected chunk index, the bytes received so
 * far and the last activity time stay settable, so callers can update them as chunks arrive.
 */
namespace SolreLia.Models;

public sealed class FileTransferState
{
    public string TransferId { get; }

    public string OriginalFileName { get; }

    public string SafeFileName { get; }

    public string TempFilePath { get; }

    public string FinalFilePath { get; }

    public long FileSize { get; }

    public int ChunkSize { get; }

    public int TotalChunks { get; }

    /// <summary>
    /// Starts at 0, so the first chunk a receiver expects is index 0.
    /// </summary>
    public int ExpectedChunkIndex { get; set; }

    public long ReceivedBytes { get; set; }

    public DateTime StartedAt { get; }

    public DateTime LastReceivedAt { get; set; }

    public FileTransferState(
        string transferId,
        string originalFileName,
        string safeFileName,
        string tempFilePath,
        string finalFilePath,
        long fileSize,
        int chunkSize,
        int totalChunks)
    {
        TransferId = transferId;
        OriginalFileName = originalFileName;
        SafeFileName = safeFileName;
        TempFilePath = tempFilePath;
        FinalFilePath = finalFilePath;
        FileSize = fileSize;
        ChunkSize = chunkSize;
        TotalChunks = totalChunks;
        ExpectedChunkIndex = 0;
        ReceivedBytes = 0;
        // Both timestamps come from DateTime.Now in local time and start out equal; only
        // LastReceivedAt can move later.
        StartedAt = DateTime.Now;
        LastReceivedAt = DateTime.Now;
    }
}
