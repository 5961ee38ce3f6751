using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using SolreLia.Localization;
using SolreLia.Services;
using MessageBox = System.Windows.MessageBox;

namespace SolreLia;

/// <summary>
/// Shows the running version and checks for, downloads and starts an update.
/// </summary>
public partial class MainWindow : Window
{
    private readonly UpdateCheckService _updateCheckService = new();
    private readonly UpdateDownloadService _updateDownloadService = new();

    public MainWindow()
    {
        InitializeComponent();
        // Run once by hand so the text is set before any language change; a null property name
        // stands for every property.
        ShowVersion(this, new PropertyChangedEventArgs(null));
        // The version text is formatted in code, so it follows a language change by hand.
        LocalizedStrings.Instance.PropertyChanged += ShowVersion;
        // The string table lives for the whole process, so the handler is removed on close or it
        // would keep this window alive.
        Closed += (_, _) => LocalizedStrings.Instance.PropertyChanged -= ShowVersion;
    }

    private void ShowVersion(object? sender, PropertyChangedEventArgs e)
    {
        VersionText.Text = LocalizedStrings.Instance.Format("main.version", UpdateCheckService.GetCurrentVersion());
    }

    private async void CheckForUpdates_Click(object sender, RoutedEventArgs e)
    {
        var strings = LocalizedStrings.Instance;
        var check = await _updateCheckService.CheckLatestAsync();
        if (!check.Success)
        {
            MessageBox.Show(this, strings.Format("update.failed", check.ErrorMessage ?? string.Empty), Title);
            return;
        }

        // A successful check is taken to carry UpdateInfo; only a failed one leaves it null.
        var info = check.UpdateInfo!;
        // An update with no asset has nothing to download, so it is reported like being up to
        // date.
        if (!info.UpdateAvailable || info.Asset is null)
        {
            MessageBox.Show(this, strings["update.latest"], Title);
            return;
        }

        var question = strings.Format(
            "update.available",
            info.LatestVersion ?? string.Empty,
            info.Release?.ReleasedAt ?? string.Empty,
            info.Release?.ReleaseNote ?? string.Empty);
        if (MessageBox.Show(this, question, Title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
        {
            return;
        }

        var download = await _updateDownloadService.DownloadInstallerAsync(info.Asset);
        if (!download.Success)
        {
            MessageBox.Show(this, strings.Format("update.failed", download.ErrorMessage ?? string.Empty), Title);
            return;
        }

        // The program ends so that the installer can replace its files.
        Process.Start(new ProcessStartInfo(download.InstallerPath!) { UseShellExecute = true });
        System.Windows.Application.Current.Shutdown();
    }
}
