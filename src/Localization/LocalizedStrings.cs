/*
 * Holds one shared table of UI strings for the current culture and raises change notifications so
 * that bindings refresh after a switch. The constructor adopts the OS UI culture, and
 * TrySetCulture or SetCulture can pick another later. SetCulture maps any culture onto a supported
 * one and loads the Japanese strings as a base. It then overlays that culture's
 * Localizable.strings file from the app folder. Keys missing from the overlay fall back to
 * Japanese, and keys missing from both come back as the key itself. Get, the indexer and Format
 * all read that merged table.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace SolreLia.Localization;

public sealed class LocalizedStrings : INotifyPropertyChanged
{
    private const string StringsFileName = "Localizable.strings";
    /// <summary>
    /// Names that TrySetCulture accepts, matched without regard to case; AvailableLanguages exposes
    /// the same list.
    /// </summary>
    private static readonly IReadOnlyList<LanguageOption> SupportedLanguages =
    [
        new() { CultureName = "ja", DisplayName = "Japanese" },
        new() { CultureName = "en", DisplayName = "English" },
        new() { CultureName = "zh-Hans", DisplayName = "Chinese, Simplified" },
        new() { CultureName = "zh-Hant", DisplayName = "Chinese, Traditional" },
        new() { CultureName = "es", DisplayName = "Spanish" },
        new() { CultureName = "fr", DisplayName = "French" },
        new() { CultureName = "de", DisplayName = "German" },
        new() { CultureName = "ko", DisplayName = "Korean" },
        new() { CultureName = "pt-BR", DisplayName = "Portuguese (Brazil)" },
        new() { CultureName = "pt-PT", DisplayName = "Portuguese (Portugal)" },
        new() { CultureName = "ru", DisplayName = "Russian" },
        new() { CultureName = "ar", DisplayName = "Arabic" },
        new() { CultureName = "hi", DisplayName = "Hindi" }
    ];
    /// <summary>
    /// Matches one "key" = "value"; line in which either quoted part may contain backslash escapes,
    /// so an escaped quote does not end the string; LoadStringsInto skips lines that do not match,
    /// such as blanks or comments.
    /// </summary>
    private static readonly Regex StringsLinePattern = new(
        @"^\s*""(?<key>(?:\\.|[^""])*)""\s*=\s*""(?<value>(?:\\.|[^""])*)""\s*;\s*$",
        RegexOptions.Compiled);
    /// <summary>
    /// Merged table for the current culture; ordinal comparison makes key lookups case-sensitive.
    /// </summary>
    private readonly Dictionary<string, string> _strings = new(StringComparer.Ordinal);
    /// <summary>
    /// Starts as ja, but the constructor runs UseOsCulture at once, so this value is replaced
    /// before any read.
    /// </summary>
    private CultureInfo _currentCulture = CultureInfo.GetCultureInfo("ja");

    private LocalizedStrings()
    {
        UseOsCulture();
    }

    /// <summary>
    /// The single shared instance, built when the type is first used; the private constructor
    /// prevents any other.
    /// </summary>
    public static LocalizedStrings Instance { get; } = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Bindings can address strings through this indexer, and SetCulture raises "Item[]" so that
    /// every such binding rereads its key.
    /// </summary>
    public string this[string key] => Get(key);

    public CultureInfo CurrentCulture => _currentCulture;

    public IReadOnlyList<LanguageOption> AvailableLanguages => SupportedLanguages;

    public void UseOsCulture()
    {
        SetCulture(CultureInfo.CurrentUICulture);
    }

    /// <summary>
    /// Returns false, with the culture unchanged, for blank names or names outside the supported
    /// list; for example "PT-br" matches pt-BR and switches to it.
    /// </summary>
    public bool TrySetCulture(string? cultureName)
    {
        if (string.IsNullOrWhiteSpace(cultureName))
        {
            return false;
        }

        var language = SupportedLanguages.FirstOrDefault(item =>
            string.Equals(item.CultureName, cultureName, StringComparison.OrdinalIgnoreCase));
        if (language is null)
        {
            return false;
        }

        SetCulture(language.Culture);
        return true;
    }

    public void SetCulture(CultureInfo culture)
    {
        var effectiveCulture = NormalizeCulture(culture);
        // The reload is skipped only when the table already has entries and the normalized culture
        // is unchanged; the Count check makes the constructor's first call load even though
        // _currentCulture already reads ja.
        if (_strings.Count > 0 && string.Equals(_currentCulture.Name, effectiveCulture.Name, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        _currentCulture = effectiveCulture;
        // Also sets the process-wide defaults, so threads that have not set their own culture use
        // the chosen one.
        CultureInfo.DefaultThreadCurrentCulture = effectiveCulture;
        CultureInfo.DefaultThreadCurrentUICulture = effectiveCulture;
        // Japanese loads first as the base; the culture file then overwrites matching keys, so
        // translated entries win and untranslated keys stay Japanese.
        _strings.Clear();
        LoadStringsInto(_strings, "ja");
        var cultureFolder = GetCultureFolderName(effectiveCulture);
        // Avoids reading the ja file twice.
        if (!string.Equals(cultureFolder, "ja", StringComparison.OrdinalIgnoreCase))
        {
            LoadStringsInto(_strings, cultureFolder);
        }

        // "Item[]" is the property name used for indexers, so raising it tells indexer bindings to
        // reread every key.
        OnPropertyChanged("Item[]");
        OnPropertyChanged(nameof(CurrentCulture));
    }

    /// <summary>
    /// Returns the key itself when no file supplied it, so a missing entry shows as its key instead
    /// of failing.
    /// </summary>
    public string Get(string key)
    {
        return _strings.TryGetValue(key, out var value) ? value : key;
    }

    /// <summary>
    /// With no arguments the text is returned as is, so braces in it are never parsed; otherwise
    /// the current culture formats the arguments, and a text whose placeholders do not fit them
    /// makes string.Format throw FormatException.
    /// </summary>
    public string Format(string key, params object[] arguments)
    {
        var format = Get(key);
        return arguments.Length == 0 ? format : string.Format(_currentCulture, format, arguments);
    }

    /// <summary>
    /// Maps any culture onto a supported one: pt-BR stays, other pt goes to pt-PT, traditional
    /// Chinese regions go to zh-Hant and other Chinese goes to zh-Hans, then the two-letter code
    /// decides with English as the default. pt-BR is tested first because the pt prefix check would
    /// otherwise send it to pt-PT. For example fr-CA becomes fr, and it-IT or the invariant culture
    /// become en.
    /// </summary>
    private static CultureInfo NormalizeCulture(CultureInfo culture)
    {
        if (culture.Name.Equals("pt-BR", StringComparison.OrdinalIgnoreCase))
        {
            return CultureInfo.GetCultureInfo("pt-BR");
        }

        if (culture.Name.StartsWith("pt", StringComparison.OrdinalIgnoreCase))
        {
            return CultureInfo.GetCultureInfo("pt-PT");
        }

        if (culture.Name.StartsWith("zh-Hant", StringComparison.OrdinalIgnoreCase)
            || culture.Name.StartsWith("zh-TW", StringComparison.OrdinalIgnoreCase)
            || culture.Name.StartsWith("zh-HK", StringComparison.OrdinalIgnoreCase)
            || culture.Name.StartsWith("zh-MO", StringComparison.OrdinalIgnoreCase))
        {
            return CultureInfo.GetCultureInfo("zh-Hant");
        }

        if (culture.Name.Equals("zh-Hans", StringComparison.OrdinalIgnoreCase)
            || culture.Name.StartsWith("zh-CN", StringComparison.OrdinalIgnoreCase)
            || culture.Name.StartsWith("zh-SG", StringComparison.OrdinalIgnoreCase))
        {
            return CultureInfo.GetCultureInfo("zh-Hans");
        }

        return culture.TwoLetterISOLanguageName switch
        {
            "ja" => CultureInfo.GetCultureInfo("ja"),
            "en" => CultureInfo.GetCultureInfo("en"),
            "zh" => CultureInfo.GetCultureInfo("zh-Hans"),
            "es" => CultureInfo.GetCultureInfo("es"),
            "fr" => CultureInfo.GetCultureInfo("fr"),
            "de" => CultureInfo.GetCultureInfo("de"),
            "ko" => CultureInfo.GetCultureInfo("ko"),
            "ru" => CultureInfo.GetCultureInfo("ru"),
            "ar" => CultureInfo.GetCultureInfo("ar"),
            "hi" => CultureInfo.GetCultureInfo("hi"),
            _ => CultureInfo.GetCultureInfo("en")
        };
    }

    /// <summary>
    /// Names the folder under Localization that holds the file: the full name for the four variant
    /// cultures, otherwise the two-letter code, such as ko.
    /// </summary>
    private static string GetCultureFolderName(CultureInfo culture)
    {
        return culture.Name switch
        {
            "pt-BR" => "pt-BR",
            "pt-PT" => "pt-PT",
            "zh-Hans" => "zh-Hans",
            "zh-Hant" => "zh-Hant",
            _ => culture.TwoLetterISOLanguageName
        };
    }

    /// <summary>
    /// Reads Localization/&lt;folder&gt;/Localizable.strings under the app base directory and
    /// writes each matched pair into destination, where a later duplicate key overwrites an earlier
    /// one. A missing file adds nothing, but other read errors are not caught here and reach the
    /// caller.
    /// </summary>
    private static void LoadStringsInto(IDictionary<string, string> destination, string cultureFolder)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Localization", cultureFolder, StringsFileName);
        if (!File.Exists(path))
        {
            return;
        }

        foreach (var line in File.ReadAllLines(path))
        {
            var match = StringsLinePattern.Match(line);
            if (!match.Success)
            {
                continue;
            }

            var key = Unescape(match.Groups["key"].Value);
            var value = Unescape(match.Groups["value"].Value);
            destination[key] = value;
        }
    }

    /// <summary>
    /// \n becomes Environment.NewLine, and any other backslash pair, such as \t, is kept as its two
    /// characters.
    /// </summary>
    private static string Unescape(string value)
    {
        // One pass over \\, \" and \n, so an escaped backslash never joins the letter after it.
        return Regex.Replace(value, @"\\([\\""n])",
            match => match.Groups[1].Value == "n" ? Environment.NewLine : match.Groups[1].Value);
    }

    /// <summary>
    /// CallerMemberName supplies the caller's name when none is passed, though SetCulture passes
    /// both names explicitly.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
