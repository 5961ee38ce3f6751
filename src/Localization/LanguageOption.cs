/*
 * Pairs a culture name with a display label, and resolves the name to a CultureInfo on each read.
 */
using System.Globalization;

namespace SolreLia.Localization;

public sealed class LanguageOption
{
    public required string CultureName { get; init; }
    public required string DisplayName { get; init; }
    public CultureInfo Culture => CultureInfo.GetCultureInfo(CultureName);
}
