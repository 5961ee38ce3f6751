using System.Windows;
using SolreLia.Services;

namespace SolreLia;

/// <summary>
/// Starts the program to the tray, with no window; the tray menu opens the windows and ends the
/// program.
/// </summary>
public partial class App : System.Windows.Application
{
    private TrayIconService? _trayIconService;
    private MainWindow? _mainWindow;
    private SettingsWindow? _settingsWindow;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        _trayIconService = new TrayIconService(
            () => _mainWindow = ShowWindow(_mainWindow),
            () => _settingsWindow = ShowWindow(_settingsWindow),
            Shutdown);
    }

    protected override void OnExit(ExitEventArgs e)
    {
        _trayIconService?.Dispose();
        base.OnExit(e);
    }

    /// <summary>
    /// A closed window has no presentation source and cannot be shown again, so a new one takes
    /// its place.
    /// </summary>
    private static T ShowWindow<T>(T? window) where T : Window, new()
    {
        if (window is null || PresentationSource.FromVisual(window) is null)
        {
            window = new T();
        }

        window.Show();
        window.Activate();
        return window;
    }
}
