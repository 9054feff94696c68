using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan;

public static class SortOrderExtensions
{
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
    public static string ToStringFast(this SortOrder value)
        => value switch
        {
            SortOrder.Ascending => nameof(SortOrder.Ascending),
            SortOrder.Descending => nameof(SortOrder.Descending),
            _ => value.ToString(),
        };

    public static string GetDisplayName(this SortOrder value)
        => value switch
        {
            SortOrder.Ascending => "Ascending",
            SortOrder.Descending => "Descending",
            _ => value.ToString(),
        };

    public static string? GetDescriptionText(this SortOrder value)
        => null;

    /// <summary>Determines whether the specified value of this enumeration is defined.</summary>
    /// <returns>true if the specified value is defined; otherwise, false.</returns>
    public static bool IsDefined(this SortOrder value)
        => value switch
        {
            SortOrder.Ascending => true,
            SortOrder.Descending => true,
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
    public static bool TryParse([NotNullWhen(true)] string? value, bool ignoreCase, out SortOrder result)
    {
        if (value == null)
        {
            result = default;
            return false;
        }

        // Any integer is accepted and cast, even one outside the defined values.
        if (int.TryParse(value, out var underlying))
        {
            result = (SortOrder)underlying;
            return true;
        }

        // Trimming happens after the integer check.
        value = value.Trim();
        var stringComparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        if (value.Equals(nameof(SortOrder.Ascending), stringComparison))
        {
            result = SortOrder.Ascending;
            return true;
        }
        if (value.Equals(nameof(SortOrder.Descending), stringComparison))
        {
            result = SortOrder.Descending;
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
    public static bool TryParse([NotNullWhen(true)] string? value, out SortOrder result)
        => TryParse(value, false, out result);
    #endregion

    public static SortOrder[] GetValues() 
        => new SortOrder[] { SortOrder.Ascending, SortOrder.Descending, };

    /// <summary>
    /// Uses the short forms "asc" and "desc". Undefined values fall back to the number.
    /// </summary>
    public static string ToQueryStringValue(this SortOrder value)
        => value switch
        {
            SortOrder.Ascending => "asc",
            SortOrder.Descending => "desc",
            _ => ((int)value).ToString()
        };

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
    public static bool TryParseQueryStringValue([NotNullWhen(true)] string? value, bool ignoreCase, out SortOrder result)
    {
        if (value == null)
        {
            result = default;
            return false;
        }

        // Numbers are accepted here too, so "1" gives Descending.
        if (int.TryParse(value, out var underlying))
        {
            result = (SortOrder)underlying;
            return true;
        }

        value = value.Trim();
        var stringComparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        // Both the short forms and the full names are accepted. The short overload ignores case.
        if (value.Equals("asc", stringComparison))
        {
            result = SortOrder.Ascending;
            return true;
        }
        if (value.Equals("desc", stringComparison))
        {
            result = SortOrder.Descending;
            return true;
        }
        if (value.Equals(nameof(SortOrder.Ascending), stringComparison))
        {
            result = SortOrder.Ascending;
            return true;
        }
        if (value.Equals(nameof(SortOrder.Descending), stringComparison))
        {
            result = SortOrder.Descending;
            return true;
        }
        result = default;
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
    public static bool TryParseQueryStringValue([NotNullWhen(true)] string? value, out SortOrder result)
        => TryParseQueryStringValue(value, true, out result);
    #endregion
}
