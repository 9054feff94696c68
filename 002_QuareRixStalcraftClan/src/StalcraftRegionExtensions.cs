using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan;

public static partial class StalcraftRegionExtensions
{
    #region IsSupported
    /// <summary>
    /// Only the four playable regions count as supported; Global, All and any combination of flags
    /// are rejected.
    /// </summary>
    public static bool IsSupported(this StalcraftRegion region)
        => region is StalcraftRegion.EU or StalcraftRegion.NA or StalcraftRegion.SEA or StalcraftRegion.RU;
    #endregion
    #region ToUrlValue
    public static string ToUrlValue(this StalcraftRegion region)
        => region.ToStringFast();
    #endregion
    #region IsSingleRegion
    public static bool IsSingleRegion(this StalcraftRegion region)
        => region is StalcraftRegion.EU or StalcraftRegion.NA or StalcraftRegion.SEA or StalcraftRegion.RU;

    #endregion
    #region ToGithubApiRegion
    /// <summary>
    /// RU keeps its own API region, and every other value, combinations included, maps to Global.
    /// </summary>
    public static StalcraftRegion ToGithubApiRegion(this StalcraftRegion region)
        => region is StalcraftRegion.RU ? region : StalcraftRegion.Global;
    #endregion
    #region IsValidMultiRegion
    /// <summary>
    /// True only when no bit outside All is set, so any value that includes Global fails.
    /// </summary>
    public static bool IsValidMultiRegion(this StalcraftRegion regions)
        => (regions & StalcraftRegion.All) == regions;
    #endregion

    /// <summary>
    /// Separators between flag names when parsing, for example "EU NA" or "EU,NA".
    /// </summary>
    private static char[] _flagsParseSplit = new char[] { ' ', ',' };



    /// <summary>Checks whether value has a flag set</summary>
    /// <param name="flag">Flag to check</param>
    /// <returns>True if value has a flag set</returns>
    public static bool HasFlagFast(this StalcraftRegion value, StalcraftRegion flag)
        => flag == default || (value & flag) == flag;

    /// <summary>
    /// Returns a string representing the name of the current value from the enumeration S. If there is no
    /// value defined in the enumeration that has the name of that value, then the
    /// string representation of the value of the current instance is returned.
    /// </summary>
    /// <returns>
    /// The string representation of the value of this instance of S, which is the name
    /// of the enumeration value that matches the value of this instance, if any; otherwise,
    /// the value converted to a string.
    /// </returns>
    public static string ToStringFast(this StalcraftRegion value)
        => value switch
        {
            StalcraftRegion.EU => nameof(StalcraftRegion.EU),
            StalcraftRegion.NA => nameof(StalcraftRegion.NA),
            StalcraftRegion.SEA => nameof(StalcraftRegion.SEA),
            StalcraftRegion.RU => nameof(StalcraftRegion.RU),
            StalcraftRegion.Global => nameof(StalcraftRegion.Global),
            StalcraftRegion.All => nameof(StalcraftRegion.All),
            _ => value.ToString(),
        };

    public static string GetDisplayName(this StalcraftRegion value)
        => value switch
        {
            StalcraftRegion.EU => "EU",
            StalcraftRegion.NA => "NA",
            StalcraftRegion.SEA => "SEA",
            StalcraftRegion.RU => "RU",
            StalcraftRegion.Global => "Global",
            StalcraftRegion.All => "All",
            _ => value.ToString(),
        };

    /// <summary>
    /// Always returns null, even though each member carries a DescriptionText attribute.
    /// </summary>
    public static string? GetDescriptionText(this StalcraftRegion value)
        => null;

    /// <summary>Determines whether the specified value of this enumeration is defined.</summary>
    /// <returns>true if the specified value is defined; otherwise, false.</returns>
    public static bool IsDefined(this StalcraftRegion value)
        => value switch
        {
            StalcraftRegion.EU => true,
            StalcraftRegion.NA => true,
            StalcraftRegion.SEA => true,
            StalcraftRegion.RU => true,
            StalcraftRegion.Global => true,
            StalcraftRegion.All => true,
            _ => false,
        };

    #region TryParse
    /// <summary>Converts the specified string representation of the name
    /// of an enumerated constant to an equivalent enumerated object.
    /// A parameter specified whether the operation is case-sensitive.</summary>
    /// <returns>true if the value parameter was converted successfully; otherwise, false.</returns>
    /// <param name="value">String representation of the enumeration name or underlying value to convert.</param>
    /// <param name="ignoreCase">Whether parsing is case sensitive.</param>
    /// <param name="result">Result enumerated object</param>
    public static bool TryParse([NotNullWhen(true)] string? value, bool ignoreCase, out StalcraftRegion result)
    {
        if (value == null)
        {
            result = default;
            return false;
        }

        // Any integer is accepted and cast, even one with undefined bits, so "999" succeeds.
        if (int.TryParse(value, out var underlying))
        {
            result = (StalcraftRegion)underlying;
            return true;
        }

        // Checks for a separator after the first character only. A leading separator falls through
        // to Trim and then fails to match a name.
        if (value.IndexOfAny(_flagsParseSplit) > 0)
        {
            StalcraftRegion current = default;
            foreach (var sub in value.Split(_flagsParseSplit, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each part is parsed recursively and combined with OR. One bad part makes the
                // whole parse fail.
                if (TryParse(sub, ignoreCase, out var subvalue))
                    current |= subvalue;
                else
                {
                    result = default;
                    return false;
                }
            }
            result = current;
            return true;
        }

        // Trimming happens only after the integer and flag-list checks.
        value = value.Trim();
        var stringComparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        if (value.Equals(nameof(StalcraftRegion.EU), stringComparison))
        {
            result = StalcraftRegion.EU;
            return true;
        }
        if (value.Equals(nameof(StalcraftRegion.NA), stringComparison))
        {
            result = StalcraftRegion.NA;
            return true;
        }
        if (value.Equals(nameof(StalcraftRegion.SEA), stringComparison))
        {
            result = StalcraftRegion.SEA;
            return true;
        }
        if (value.Equals(nameof(StalcraftRegion.RU), stringComparison))
        {
            result = StalcraftRegion.RU;
            return true;
        }
        if (value.Equals(nameof(StalcraftRegion.Global), stringComparison))
        {
            result = StalcraftRegion.Global;
            return true;
        }
        if (value.Equals(nameof(StalcraftRegion.All), stringComparison))
        {
            result = StalcraftRegion.All;
            return true;
        }
        result = default;
        return false;
    }

    /// <summary>Converts the specified string representation of the name
    /// of an enumerated constant to an equivalent enumerated object.</summary>
    /// <returns>true if the value parameter was converted successfully; otherwise, false.</returns>
    /// <param name="value">String representation of the enumeration name or underlying value to convert.</param>
    /// <param name="result">Result enumerated object.</param>
    public static bool TryParse([NotNullWhen(true)] string? value, out StalcraftRegion result)
        => TryParse(value, false, out result);
    #endregion

    /// <summary>
    /// Null or empty input gives null, not zero. For EU and RU the result is 9.
    /// </summary>
    public static StalcraftRegion? BuildEnumFlags(this IEnumerable<StalcraftRegion>? values)
    {
        if (values is null || !values.Any())
            return null;

        int buffer = 0;
        foreach (var v in values)
            buffer |= (int)v;
        return (StalcraftRegion)buffer;
    }

    public static StalcraftRegion[] GetValues() 
        => new StalcraftRegion[] 
        {
            StalcraftRegion.EU, StalcraftRegion.NA, StalcraftRegion.SEA, StalcraftRegion.RU, 
            StalcraftRegion.Global, StalcraftRegion.All,
        };

    /// <summary>Enumerates all flags set for a value.</summary>
    /// <param name="flags">Value to enumerate flags on.</param>
    /// <returns>List of flags.</returns>
    public static IEnumerable<StalcraftRegion> GetSetFlagsValues(this StalcraftRegion flags)
    {
        int flag = 1;
        int lastFlag = int.MinValue;
        // Relies on GetValues listing the values in ascending order.
        foreach (var v in StalcraftRegionExtensions.GetValues()) 
        {
            // go to next meaningful flag offset
            int current = (int)v;
            while (flag < current)
                flag <<= 1;

            // check if value or any subvalue contains the flag
            if (flag == current && flags.HasFlagFast(v))
                yield return v;
            else if (lastFlag == current && flags.HasFlagFast(v))
                yield return v;
        }
    }

    /// <summary>Calculates number of flags set for a value.</summary>
    /// <param name="flags">Value to count flags on.</param>
    /// <returns>Count of flags.</returns>
    public static int GetSetFlagsCount(this StalcraftRegion flags)
    {
        // Clears the lowest set bit on each pass. For All, which is 15, the result is 4.
        int v = (int)flags;
        int count = 0;
        while (v != 0)
        {
            v &= v - 1;
            count += 1;
        }
        return count;
    }

    public static string ToQueryStringValue(this StalcraftRegion value, int? asIntAfter = null)
    {
        int setFlags = GetSetFlagsCount(value);
        // A value of 0, or a limit below the flag count, gives the number. For EU and NA with
        // limit 1 the result is "3". A null limit skips this step.
        if (asIntAfter.HasValue && asIntAfter == 0 || asIntAfter < setFlags)
            return ((int)value).ToString(); 
        if (setFlags > 1)
            return string.Join(' ', value.GetSetFlagsValues().Select(v => v.ToQueryStringValue()));

        return value switch
        {
            StalcraftRegion.EU => nameof(StalcraftRegion.EU),
            StalcraftRegion.NA => nameof(StalcraftRegion.NA),
            StalcraftRegion.SEA => nameof(StalcraftRegion.SEA),
            StalcraftRegion.RU => nameof(StalcraftRegion.RU),
            StalcraftRegion.Global => nameof(StalcraftRegion.Global),
            StalcraftRegion.All => nameof(StalcraftRegion.All),
            _ => ((int)value).ToString()
        };
    }

    #region TryParseQueryStringValue  
    /// <summary>
    /// Converts the specified string representation of an enumerated constant to an equivalent enumerated object.
    /// A parameter specifies whether the operation is case-insensitive.
    /// (Override allows request query strings as value.)
    /// </summary>
    /// <returns>true if the value parameter was converted successfully; otherwise, false.</returns>
    /// <param name="value">Value to convert.</param>
    /// <param name="ignoreCase">Ignore case.</param>
    /// <param name="result">Result enum object.</param>
    public static bool TryParseQueryStringValue([NotNullWhen(true)] string? value, bool ignoreCase, out StalcraftRegion result)
    {
        // Differs from TryParse only in its default: the short overload ignores case here.
        if (TryParse(value, ignoreCase, out result))
            return true;
        return false;
    }

    /// <summary>
    /// Converts the specified string representation of an enumerated constant to an equivalent enumerated object.
    /// A parameter specifies whether the operation is case-insensitive.
    /// (Override allows request query strings as value.)
    /// </summary>
    /// <returns>true if the value parameter was converted successfully; otherwise, false.</returns>
    /// <param name="value">Value to convert.</param>
    /// <param name="result">Result enum object.</param>
    public static bool TryParseQueryStringValue([NotNullWhen(true)] string? value, out StalcraftRegion result)
        => TryParseQueryStringValue(value, true, out result);
    #endregion
}
