/*
 * Shows the app's notification-area icon, builds its right-click menu, and routes a left click and
 * the menu items to the three callbacks given by the owner. The menu is built from localized
 * strings at construction and rebuilt on every property change of the shared localization object.
 * The icon is read from a packaged resource and converted to a GDI icon, with the running
 * executable's icon as the fallback.
 */
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using SolreLia.Localization;

namespace SolreLia.Services;

/// <summary>
/// システムトレイアイコンを管理するサービス
/// </summary>
public sealed class TrayIconService : IDisposable
{
    private readonly NotifyIcon _notifyIcon;
    private readonly Action _onShowRequested;
    private readonly Action _onSettingsRequested;
    private readonly Action _onExitRequested;

    public TrayIconService(Action onShowRequested, Action onSettingsRequested, Action onExitRequested)
    {
        _onShowRequested = onShowRequested;
        _onSettingsRequested = onSettingsRequested;
        _onExitRequested = onExitRequested;

        _notifyIcon = new NotifyIcon
        {
            Icon = GetAppIcon(),
            Text = "SolreLia",
            Visible = true
        };

        // Only a left click opens the main window; the right click is left to the context menu.
        _notifyIcon.MouseClick += (_, e) =>
        {
            if (e.Button == MouseButtons.Left)
                _onShowRequested();
        };

        UpdateContextMenu();
        
        // 言語変更時にメニューを更新
        LocalizedStrings.Instance.PropertyChanged += (_, _) => UpdateContextMenu();
    }

    public void UpdateContextMenu()
    {
        // A fresh menu is built every time; the previous ContextMenuStrip is replaced and disposed,
        // not edited in place.
        var menu = new ContextMenuStrip();

        var showItem = new ToolStripMenuItem(LocalizedStrings.Instance["tray.menu.show"]);
        showItem.Click += (_, _) => _onShowRequested();
        menu.Items.Add(showItem);

        var settingsItem = new ToolStripMenuItem(LocalizedStrings.Instance["tray.menu.settings"]);
        settingsItem.Click += (_, _) => _onSettingsRequested();
        menu.Items.Add(settingsItem);

        menu.Items.Add(new ToolStripSeparator());

        var exitItem = new ToolStripMenuItem(LocalizedStrings.Instance["tray.menu.exit"]);
        exitItem.Click += (_, _) => _onExitRequested();
        menu.Items.Add(exitItem);

        var previousMenu = _notifyIcon.ContextMenuStrip;
        // The new menu is attached before the old one is disposed, so the icon always has a live
        // menu.
        _notifyIcon.ContextMenuStrip = menu;
        previousMenu?.Dispose();
    }

    public void Dispose()
    {
        // Hiding the icon first takes it off the notification area before it is released.
        _notifyIcon.Visible = false;
        _notifyIcon.Dispose();
    }

    private static System.Drawing.Icon GetAppIcon()
    {
        // Any failure while reading or converting the resource, or a null resource stream, leads
        // to the fallback below.
        try
        {
            // Load embedded ICO resource
            var resourceInfo = System.Windows.Application.GetResourceStream(
                new Uri("pack://application:,,,/Assets/AppIcon.ico"));

            if (resourceInfo is not null)
            {
                using var stream = resourceInfo.Stream;
                // For an ICO stream this decodes the first frame, which is then re-encoded as PNG
                // so that GDI+ can load it as a Bitmap.
                var frame = BitmapFrame.Create(stream);

                using var memStream = new MemoryStream();
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(frame);
                encoder.Save(memStream);

                using var bitmap = new Bitmap(memStream);
                // FromHandle does not own the handle made from the bitmap, so an owning copy is
                // returned and the handle destroyed.
                var iconHandle = bitmap.GetHicon();
                using var borrowedIcon = System.Drawing.Icon.FromHandle(iconHandle);
                var icon = (System.Drawing.Icon)borrowedIcon.Clone();
                DestroyIcon(iconHandle);
                return icon;
            }
        }
        catch
        {
        }

        // Final fallback to default icon
        return System.Drawing.Icon.ExtractAssociatedIcon(
            System.Windows.Forms.Application.ExecutablePath);
    }

    /// <summary>
    /// Releases an icon handle made by Bitmap.GetHicon, which the GDI+ wrappers do not free.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool DestroyIcon(IntPtr handle);
}
