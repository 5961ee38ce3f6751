/*
 * Adds, removes or checks a per-user value under the Windows Run registry key so the app starts at
 * sign-in. Each method opens the key on its own and does nothing when the key cannot be opened.
 */
using Microsoft.Win32;
using System.Diagnostics;

namespace SolreLia.Services;

/// <summary>
/// Windowsのスタートアップ登録を管理するサービス
/// </summary>
public sealed class StartupRegistrationService
{
    private const string AppName = "SolreLia";
    private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

    /// <summary>
    /// スタートアップに登録
    /// </summary>
    public void Register()
    {
        using var key = Registry.CurrentUser.OpenSubKey(RunKeyPath, true);
        if (key is null) return;

        var exePath = Process.GetCurrentProcess().MainModule?.FileName;
        if (string.IsNullOrEmpty(exePath)) return;

        // The path is quoted so that a folder name with spaces is read as one command.
        key.SetValue(AppName, $"\"{exePath}\"");
    }

    /// <summary>
    /// スタートアップから解除
    /// </summary>
    public void Unregister()
    {
        using var key = Registry.CurrentUser.OpenSubKey(RunKeyPath, true);
        if (key is null) return;

        key.DeleteValue(AppName, false);
    }

    /// <summary>
    /// スタートアップに登録されているか
    /// </summary>
    public bool IsRegistered()
    {
        using var key = Registry.CurrentUser.OpenSubKey(RunKeyPath, false);
        return key?.GetValue(AppName) is not null;
    }
}
