/*
 * Gives StalcraftApiStatType switch-based helpers for names, validity checks, parsing and listing
 * values. Defined members map to their names through fixed cases, and other numbers fall back to
 * Enum.ToString. TryParse accepts either a number or one of the four member names. GetValues
 * builds a new array on each call, so callers may modify it.
 */
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan.StalcraftAPI;

// https://eapi.stalcraft.net/docs#/Character/getCharacterStats
public static class StalcraftApiStatTypeExtensions
{
    public static string ToStringFast(this StalcraftApiStatType value) => AsString(value);
    public static string GetDisplayName(this StalcraftApiStatType value) => AsString(value);
    /// <summary>
    /// No stat type has a description, so this always returns null.
    /// </summary>
    public static string GetDescriptionText(this StalcraftApiStatType value) => null;

    private static string AsString(StalcraftApiStatType value) => value switch
    {
        StalcraftApiStatType.Integer => nameof(StalcraftApiStatType.Integer),
        StalcraftApiStatType.Decimal => nameof(StalcraftApiStatType.Decimal),
        StalcraftApiStatType.Date => nameof(StalcraftApiStatType.Date),
        StalcraftApiStatType.Duration => nameof(StalcraftApiStatType.Duration),
        _ => value.ToString()
    };

    public static bool IsDefined(this StalcraftApiStatType value) => value switch
    {
        StalcraftApiStatType.Integer or StalcraftApiStatType.Decimal or StalcraftApiStatType.Date or StalcraftApiStatType.Duration => true,
        _ => false
    };

    /// <summary>
    /// A numeric string is cast without a range check, so a number outside the four members also
    /// succeeds; use IsDefined to reject it. Names are trimmed and then compared ordinally, so "
    /// date " matches Date only when ignoreCase is true, while " Date " matches either way.
    /// </summary>
    public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out StalcraftApiStatType result)
    {
        if (value is null)
        {
            result = default;
            return false;
        }

        if (int.TryParse(value, out int intValue))
        {
            result = (StalcraftApiStatType)intValue;
            return true;
        }

        value = value.Trim();

        StringComparison comparison = ignoreCase switch { true => StringComparison.OrdinalIgnoreCase, _ => StringComparison.Ordinal };
        if (value.Equals(StalcraftApiStatType.Integer.ToString(), comparison))
        {
            result = StalcraftApiStatType.Integer;
            return true;
        }
        if (value.Equals(StalcraftApiStatType.Decimal.ToString(), comparison))
        {
            result = StalcraftApiStatType.Decimal;
            return true;
        }
        if (value.Equals(StalcraftApiStatType.Date.ToString(), comparison))
        {
            result = StalcraftApiStatType.Date;
            return true;
        }
        if (value.Equals(StalcraftApiStatType.Duration.ToString(), comparison))
        {
            result = StalcraftApiStatType.Duration;
            return true;
        }

        result = default;
        return false;
    }

    /// <summary>
    /// Parses case-sensitively, so "integer" fails while "Integer" succeeds.
    /// </summary>
    public static bool TryParse([NotNullWhen(true)] string value, out StalcraftApiStatType result) => TryParse(value, false, out result);

    public static StalcraftApiStatType[] GetValues() => new StalcraftApiStatType[]
    {
        StalcraftApiStatType.Integer,
        StalcraftApiStatType.Decimal,
        StalcraftApiStatType.Date,
        StalcraftApiStatType.Duration
    };
}
