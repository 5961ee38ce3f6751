/*
 * Names the ways a line break in text can be handled and converts each mode to and from a
 * lowercase snake_case string.
 */
namespace SolreLia.Models;

public enum LineBreakMode
{
    Ignore,
    Cr,
    Lf,
    Crlf,
    Enter,
    AltEnter,
    ShiftEnter,
}

public static class LineBreakModeExtensions
{
    /// <summary>
    /// Matches without regard to case through ToLowerInvariant; null or any unknown string, such as
    /// "tab", falls back to Enter.
    /// </summary>
    public static LineBreakMode ToLineBreakMode(this string? value)
    {
        return value?.ToLowerInvariant() switch
        {
            "ignore" => LineBreakMode.Ignore,
            "cr" => LineBreakMode.Cr,
            "lf" => LineBreakMode.Lf,
            "crlf" => LineBreakMode.Crlf,
            "enter" => LineBreakMode.Enter,
            "alt_enter" => LineBreakMode.AltEnter,
            "shift_enter" => LineBreakMode.ShiftEnter,
            _ => LineBreakMode.Enter,
        };
    }

    /// <summary>
    /// Inverse of ToLineBreakMode, so each named mode round-trips; an undefined numeric value
    /// yields "enter".
    /// </summary>
    public static string ToValue(this LineBreakMode mode)
    {
        return mode switch
        {
            LineBreakMode.Ignore => "ignore",
            LineBreakMode.Cr => "cr",
            LineBreakMode.Lf => "lf",
            LineBreakMode.Crlf => "crlf",
            LineBreakMode.Enter => "enter",
            LineBreakMode.AltEnter => "alt_enter",
            LineBreakMode.ShiftEnter => "shift_enter",
            _ => "enter",
        };
    }
}
