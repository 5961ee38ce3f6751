using System.Net;
using System.Web;
using SolreLia.Models;
using SolreLia.Services;
using Xunit;

namespace SolreLia.Tests;

public sealed class UpdateCheckServiceTests
{
    /// <summary>
    /// xUnit makes a new instance per test, so each test starts with a fresh server and an empty
    /// request log.
    /// </summary>
    private readonly FakeUpdateServer _server = new();

    [Fact]
    public async Task CheckLatestReadsTheServersReply()
    {
        var result = await new UpdateCheckService(_server.CreateClient()).CheckLatestAsync();

        Assert.True(result.Success);
        var info = result.UpdateInfo!;
        Assert.True(info.UpdateAvailable);
        Assert.Equal("2.0.0", info.LatestVersion);
        Assert.Equal("2026-12-01", info.Release!.ReleasedAt);
        Assert.Equal("Faster start.", info.Release.ReleaseNote);
        Assert.Equal(FakeUpdateServer.InstallerUrl, info.Asset!.DownloadUrl);
        Assert.Equal(FakeUpdateServer.Installer.Length, info.Asset.FileSize);
        // A SHA-256 hash in hex is 64 characters, 32 bytes.
        Assert.Equal(64, info.Asset.Sha256!.Length);
    }

    [Fact]
    public async Task CheckLatestAsksForThisAppWithItsFourQueryValues()
    {
        await new UpdateCheckService(_server.CreateClient()).CheckLatestAsync();

        var uri = Assert.Single(_server.Requests);
        Assert.Equal("/api/apps/solrelia/updates/latest", uri.AbsolutePath);
        // ParseQueryString reads an unescaped + as a space, so only an escaped version survives.
        var query = HttpUtility.ParseQueryString(uri.Query);
        Assert.Equal("windows", query["platform"]);
        Assert.Equal("x64", query["architecture"]);
        // The running version is sent so the server can judge whether an update is newer.
        Assert.Equal(UpdateCheckService.GetCurrentVersion(), query["current_version"]);
        Assert.Equal("stable", query["channel"]);
    }

    [Theory]
    [InlineData(HttpStatusCode.InternalServerError, "{}", "HTTP 500")]
    [InlineData(HttpStatusCode.OK, "null", "Empty update response.")]
    public async Task CheckLatestReportsAFailedReply(HttpStatusCode status, string body, string error)
    {
        // Replaces the fake server's reply to the latest-update request for this test only.
        _server.LatestOverride = (status, body);

        var result = await new UpdateCheckService(_server.CreateClient()).CheckLatestAsync();

        Assert.False(result.Success);
        Assert.Null(result.UpdateInfo);
        Assert.Equal(error, result.ErrorMessage);
    }
}

/// <summary>
/// Every download goes to the same temp folder, so these tests share one class and run in turn.
/// </summary>
public sealed class UpdateDownloadServiceTests
{
    private readonly FakeUpdateServer _server = new();

    [Fact]
    public async Task DownloadSavesTheCheckedInstallerUnderItsUrlName()
    {
        var asset = await LatestAssetAsync();

        var result = await new UpdateDownloadService(_server.CreateClient()).DownloadInstallerAsync(asset);

        Assert.True(result.Success);
        // The saved file is named after the last segment of the download URL.
        Assert.Equal("SolreLia-2.0.0-setup.exe", Path.GetFileName(result.InstallerPath));
        Assert.Equal(FakeUpdateServer.Installer, File.ReadAllBytes(result.InstallerPath!));
    }

    [Theory]
    [InlineData(1, false, UpdateDownloadFailureReason.FileSizeMismatch)]
    [InlineData(0, true, UpdateDownloadFailureReason.Sha256Mismatch)]
    public async Task DownloadThatDoesNotFitIsRemoved(long extraSize, bool otherSha256, UpdateDownloadFailureReason reason)
    {
        var asset = await LatestAssetAsync();
        // One byte more than the real installer, so only the size check can fail.
        asset.FileSize += extraSize;
        if (otherSha256)
        {
            // A well-formed hash that differs from the real one, so only the hash check can fail.
            asset.Sha256 = new string('0', 64);
        }

        var result = await new UpdateDownloadService(_server.CreateClient()).DownloadInstallerAsync(asset);

        Assert.False(result.Success);
        Assert.Equal(reason, result.FailureReason);
        var installerPath = Path.Combine(Path.GetTempPath(), "SolreLia", "Updates", "SolreLia-2.0.0-setup.exe");
        // Neither the partial .tmp file nor the final file may remain after a failed check.
        Assert.False(File.Exists(installerPath + ".tmp"));
        Assert.False(File.Exists(installerPath));
    }

    [Theory]
    [InlineData("files/setup.exe", 10, 64, UpdateDownloadFailureReason.DownloadFailed)]
    [InlineData(FakeUpdateServer.InstallerUrl, 0, 64, UpdateDownloadFailureReason.FileSizeMismatch)]
    [InlineData(FakeUpdateServer.InstallerUrl, 10, 63, UpdateDownloadFailureReason.Sha256Mismatch)]
    public async Task InvalidAssetFailsBeforeAnyRequest(string url, long size, int sha256Length, UpdateDownloadFailureReason reason)
    {
        // Each case breaks one rule: a relative URL, a zero size, or a 63-character hash.
        var asset = new UpdateAsset { DownloadUrl = url, FileSize = size, Sha256 = new string('a', sha256Length) };

        var result = await new UpdateDownloadService(_server.CreateClient()).DownloadInstallerAsync(asset);

        Assert.Equal(reason, result.FailureReason);
        // An empty request log shows the asset was refused before any download began.
        Assert.Empty(_server.Requests);
    }

    private async Task<UpdateAsset> LatestAssetAsync()
    {
        var check = await new UpdateCheckService(_server.CreateClient()).CheckLatestAsync();
        // Taking the asset from a real check keeps the test tied to what the checker produces.
        return check.UpdateInfo!.Asset!;
    }
}
