using System.Windows;
using SolreLia.Localization;
using SolreLia.Services;

namespace SolreLia;

/// <summary>
/// Chooses the display language and whether the program starts with Windows.
/// </summary>
public partial class SettingsWindow : Window
{
    private readonly StartupRegistrationService _startupRegistrationService = new();

    public SettingsWindow()
    {
        InitializeComponent();
        var strings = LocalizedStrings.Instance;
        LanguageComboBox.ItemsSource = strings.AvailableLanguages;
        LanguageComboBox.SelectedValue = strings.CurrentCulture.Name;
        StartupCheckBox.IsChecked = _startupRegistrationService.IsRegistered();

        // Handlers are joined after the current state is shown, so opening the window changes
        // nothing.
        LanguageComboBox.SelectionChanged += (_, _) => strings.TrySetCulture(LanguageComboBox.SelectedValue as string);
        StartupCheckBox.Checked += (_, _) => _startupRegistrationService.Register();
        StartupCheckBox.Unchecked += (_, _) => _startupRegistrationService.Unregister();
    }
}
