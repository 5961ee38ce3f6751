/*
 * Reasons an update download can fail, plus the value None.
 */
namespace SolreLia.Services;

public enum UpdateDownloadFailureReason
{
    None,
    DownloadFailed,
    FileSizeMismatch,
    Sha256Mismatch
}
