/*
 * Downloads an update installer described by an UpdateAsset into a fixed folder under the user's
 * temp directory and verifies it before returning its path. The asset's URL, size and SHA-256 are
 * checked first, and the body is streamed to a .tmp file. Only after the file's length and hash
 * match is it renamed to the final name. Validation and download failures are returned as an
 * UpdateDownloadResult with a reason instead of being thrown, and the temp file is removed on each
 * failure path after the download starts.
 */
using SolreLia.Models;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;

namespace SolreLia.Services;

/// <summary>
/// Success true comes only with an installer path and reason None; a failure carries a reason and a
/// message.
/// </summary>
public sealed class UpdateDownloadResult
{
    private UpdateDownloadResult(bool success, string? installerPath, UpdateDownloadFailureReason failureReason, string? errorMessage)
    {
        Success = success;
        InstallerPath = installerPath;
        FailureReason = failureReason;
        ErrorMessage = errorMessage;
    }

    public bool Success { get; }

    public string? InstallerPath { get; }

    public UpdateDownloadFailureReason FailureReason { get; }

    public string? ErrorMessage { get; }

    public static UpdateDownloadResult Succeeded(string installerPath)
    {
        return new UpdateDownloadResult(true, installerPath, UpdateDownloadFailureReason.None, null);
    }

    public static UpdateDownloadResult Failed(UpdateDownloadFailureReason failureReason, string errorMessage)
    {
        return new UpdateDownloadResult(false, null, failureReason, errorMessage);
    }
}

public sealed class UpdateDownloadService
{
    private readonly HttpClient _httpClient;

    public UpdateDownloadService()
        : this(new HttpClient())
    {
    }

    public UpdateDownloadService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<UpdateDownloadResult> DownloadInstallerAsync(UpdateAsset asset, CancellationToken cancellationToken = default)
    {
        // Invalid input is rejected before any file is touched; a relative URL fails TryCreate
        // here.
        if (string.IsNullOrWhiteSpace(asset.DownloadUrl) || !Uri.TryCreate(asset.DownloadUrl, UriKind.Absolute, out var downloadUri))
        {
            return UpdateDownloadResult.Failed(UpdateDownloadFailureReason.DownloadFailed, "Download URL is invalid.");
        }

        if (asset.FileSize <= 0)
        {
            return UpdateDownloadResult.Failed(UpdateDownloadFailureReason.FileSizeMismatch, "Expected file size is invalid.");
        }

        // Only the length is checked here: 64 characters is the hex form of a 32-byte digest.
        if (string.IsNullOrWhiteSpace(asset.Sha256) || asset.Sha256.Length != 64)
        {
            return UpdateDownloadResult.Failed(UpdateDownloadFailureReason.Sha256Mismatch, "Expected SHA256 is invalid.");
        }

        var updatesDirectory = Path.Combine(Path.GetTempPath(), "SolreLia", "Updates");
        Directory.CreateDirectory(updatesDirectory);

        // The name comes from the URL path; a name not ending in .exe is replaced by a timestamped
        // one, e.g. SolreLia-20240101120000-setup.exe.
        var fileName = Path.GetFileName(downloadUri.LocalPath);
        if (string.IsNullOrWhiteSpace(fileName) || !fileName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
        {
            fileName = $"SolreLia-{DateTime.Now:yyyyMMddHHmmss}-setup.exe";
        }

        var installerPath = Path.Combine(updatesDirectory, fileName);
        var tempPath = installerPath + ".tmp";
        // Old files from an earlier run are removed first, since File.Move below fails when the
        // target name already exists.
        TryDelete(tempPath);
        TryDelete(installerPath);

        try
        {
            // ResponseHeadersRead returns as soon as the headers arrive, so the body is streamed
            // to disk rather than buffered in memory; a non-success status throws and ends in the
            // general catch.
            using var response = await _httpClient.GetAsync(downloadUri, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            // The using blocks close both streams before the file's length is read and the file is
            // opened again for hashing.
            await using (var input = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false))
            await using (var output = File.Create(tempPath))
            {
                await input.CopyToAsync(output, cancellationToken).ConfigureAwait(false);
            }

            var actualFileInfo = new FileInfo(tempPath);
            if (actualFileInfo.Length != asset.FileSize)
            {
                TryDelete(tempPath);
                return UpdateDownloadResult.Failed(
                    UpdateDownloadFailureReason.FileSizeMismatch,
                    FormattableString.Invariant($"File size mismatch. Expected {asset.FileSize}, actual {actualFileInfo.Length}."));
            }

            var actualSha256 = await ComputeSha256Async(tempPath, cancellationToken).ConfigureAwait(false);
            if (!string.Equals(actualSha256, asset.Sha256, StringComparison.OrdinalIgnoreCase))
            {
                TryDelete(tempPath);
                return UpdateDownloadResult.Failed(UpdateDownloadFailureReason.Sha256Mismatch, "SHA256 mismatch.");
            }

            // The installer name appears only after both the size and the hash match.
            File.Move(tempPath, installerPath);
            return UpdateDownloadResult.Succeeded(installerPath);
        }
        catch (OperationCanceledException)
        {
            TryDelete(tempPath);
            return UpdateDownloadResult.Failed(UpdateDownloadFailureReason.DownloadFailed, "Download was canceled.");
        }
        catch (Exception ex)
        {
            TryDelete(tempPath);
            return UpdateDownloadResult.Failed(UpdateDownloadFailureReason.DownloadFailed, ex.Message);
        }
    }

    private static async Task<string> ComputeSha256Async(string filePath, CancellationToken cancellationToken)
    {
        await using var stream = File.OpenRead(filePath);
        var hash = await SHA256.HashDataAsync(stream, cancellationToken).ConfigureAwait(false);
        // ToHexString gives uppercase digits; the caller compares case-insensitively either way.
        return Convert.ToHexString(hash).ToLowerInvariant();
    }

    /// <summary>
    /// Errors such as a locked file are ignored, so cleanup never replaces the result being
    /// returned.
    /// </summary>
    private static void TryDelete(string filePath)
    {
        try
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
        catch
        {
        }
    }
}
