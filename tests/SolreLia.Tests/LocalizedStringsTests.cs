using System.Globalization;
using SolreLia.Localization;
using Xunit;

namespace SolreLia.Tests;

/// <summary>
/// LocalizedStrings is one table for the whole process, so its tests share this class and run in
/// turn.
/// </summary>
public sealed class LocalizedStringsTests
{
    private static readonly LocalizedStrings Strings = LocalizedStrings.Instance;

    [Fact]
    public void TrySetCulture_IgnoresCaseAndLoadsThatLanguagesFile()
    {
        // The name matches in any case, and the culture comes back in its usual casing, "pt-BR".
        Assert.True(Strings.TrySetCulture("PT-br"));

        Assert.Equal("pt-BR", Strings.CurrentCulture.Name);
        Assert.Equal("Sair", Strings["tray.menu.exit"]);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("it")]
    public void TrySetCulture_RefusesAnUnlistedNameAndKeepsTheCulture(string? cultureName)
    {
        // A known culture is set first, so that a refused name can be seen to leave it unchanged.
        Strings.TrySetCulture("de");

        Assert.False(Strings.TrySetCulture(cultureName));
        Assert.Equal("de", Strings.CurrentCulture.Name);
        Assert.Equal("Beenden", Strings["tray.menu.exit"]);
    }

    [Theory]
    [InlineData("zh-TW", "zh-Hant", "結束")]
    [InlineData("zh-Hant-TW", "zh-Hant", "結束")]
    [InlineData("pt", "pt-PT", "Sair")]
    [InlineData("fr-CA", "fr", "Quitter")]
    [InlineData("it-IT", "en", "Exit")]
    public void SetCulture_MapsTheOsCultureToASupportedLanguage(string osCulture, string expected, string exitText)
    {
        // Unlike TrySetCulture, SetCulture always lands on a language: zh-TW goes to zh-Hant, bare
        // pt to pt-PT, fr-CA to fr, and an unlisted one to en.
        Strings.SetCulture(CultureInfo.GetCultureInfo(osCulture));

        Assert.Equal(expected, Strings.CurrentCulture.Name);
        Assert.Equal(exitText, Strings["tray.menu.exit"]);
    }

    [Fact]
    public void MissingKeyShowsTheKey_AndFormatFillsItsArguments()
    {
        Strings.TrySetCulture("en");

        // A missing key gives back the key itself instead of throwing.
        Assert.Equal("no.such.key", Strings["no.such.key"]);
        Assert.Equal("Version 1.2.3", Strings.Format("main.version", "1.2.3"));
    }
}
