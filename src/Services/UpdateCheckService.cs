/*
 * Asks an update service for the latest release of this app, sending the platform, architecture,
 * channel and running version as query values. The running version comes from assembly attributes,
 * and the reply is read as JSON into UpdateInfo. Every outcome, including HTTP errors,
 * cancellation and exceptions, is returned as an UpdateCheckResult instead of being thrown.
 */
using SolreLia.Models;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace SolreLia.Services;

/// <summary>
/// Holds either an UpdateInfo with Success true or an error message with Success false; the private
/// constructor makes the two factories the only way to build one.
/// </summary>
public sealed class UpdateCheckResult
{
    private UpdateCheckResult(bool success, UpdateInfo? updateInfo, string? errorMessage)
    {
        Success = success;
        UpdateInfo = updateInfo;
        ErrorMessage = errorMessage;
    }

    public bool Success { get; }

    public UpdateInfo? UpdateInfo { get; }

    public string? ErrorMessage { get; }

    public static UpdateCheckResult Succeeded(UpdateInfo updateInfo)
    {
        return new UpdateCheckResult(true, updateInfo, null);
    }

    public static UpdateCheckResult Failed(string errorMessage)
    {
        return new UpdateCheckResult(false, null, errorMessage);
    }
}

public sealed class UpdateCheckService
{
    private const string BaseUrl = "https://updates.example";
    private const string Slug = "solrelia";
    private const string Platform = "windows";
    private const string Architecture = "x64";
    private const string Channel = "stable";

    /// <summary>
    /// Web defaults match property names case-insensitively and expect camelCase JSON.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly HttpClient _httpClient;

    public UpdateCheckService()
        : this(new HttpClient())
    {
    }

    public UpdateCheckService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public static string GetCurrentVersion()
    {
        var assembly = Assembly.GetExecutingAssembly();
        var informationalVersion = assembly
            .GetCustomAttribute<AssemblyInformationalVersionAttribute>()
            ?.InformationalVersion;

        if (!string.IsNullOrWhiteSpace(informationalVersion))
        {
            return informationalVersion;
        }

        return assembly.GetName().Version?.ToString(3) ?? "0.0.0";
    }

    public async Task<UpdateCheckResult> CheckLatestAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            var requestUri = BuildLatestUpdateUri(GetCurrentVersion());
            using var response = await _httpClient.GetAsync(requestUri, cancellationToken).ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                // A 404 reply, for example, yields the message HTTP 404.
                return UpdateCheckResult.Failed($"HTTP {(int)response.StatusCode}");
            }

            await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
            var updateInfo = await JsonSerializer
                .DeserializeAsync<UpdateInfo>(stream, JsonOptions, cancellationToken)
                .ConfigureAwait(false);

            // A body of JSON null deserializes to null and is reported as an empty response;
            // malformed JSON throws and is caught below.
            return updateInfo is null
                ? UpdateCheckResult.Failed("Empty update response.")
                : UpdateCheckResult.Succeeded(updateInfo);
        }
        catch (OperationCanceledException)
        {
            // HttpClient timeouts also surface as this exception type, so they are reported as
            // canceled too.
            return UpdateCheckResult.Failed("Update check was canceled.");
        }
        catch (Exception ex)
        {
            return UpdateCheckResult.Failed(ex.Message);
        }
    }

    private static Uri BuildLatestUpdateUri(string currentVersion)
    {
        // UriBuilder adds the leading question mark to Query. Each value is escaped, so a version
        // such as 1.0.0+build becomes 1.0.0%2Bbuild in the query.
        var builder = new UriBuilder(BaseUrl)
        {
            Path = $"/api/apps/{Slug}/updates/latest",
            Query = string.Join("&",
            [
                "platform=" + Uri.EscapeDataString(Platform),
                "architecture=" + Uri.EscapeDataString(Architecture),
                "current_version=" + Uri.EscapeDataString(currentVersion),
                "channel=" + Uri.EscapeDataString(Channel)
            ])
        };

        return builder.Uri;
    }
}
