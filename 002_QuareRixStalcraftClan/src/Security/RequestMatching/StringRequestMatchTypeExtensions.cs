/*
 * Hand-written helpers for the ten StringRequestMatchType members: fast name conversion, UI
 * display names and descriptions, a definedness check, parsing and a fixed value list. Each switch
 * names every member explicitly and falls back to ToString, null or false for any other numeric
 * value, so adding a member means updating every switch here, including the parse chain and
 * GetValues. Every name ToStringFast returns for a defined member is accepted by TryParse even
 * when case is not ignored. GetValues builds a new array on each call, so callers may modify it.
 */
using System.Diagnostics.CodeAnalysis;
using QuareRix.StalcraftClan.Security.RequestMatching;

namespace QuareRix.StalcraftClan.Security.RequestMatching
{
    /// <summary>Extensions for <see cref="StringRequestMatchType"/> enum.</summary>
    public static class StringRequestMatchTypeExtensions
    {
        /// <summary>Converts this value to its string representation, using value existing on <see cref="object.ToString"/> whenever possible.</summary>
        public static string ToStringFast(this StringRequestMatchType value) => value switch
        {
            StringRequestMatchType.Contains => nameof(StringRequestMatchType.Contains),
            StringRequestMatchType.StartsWith => nameof(StringRequestMatchType.StartsWith),
            StringRequestMatchType.Regex => nameof(StringRequestMatchType.Regex),
            StringRequestMatchType.EndsWith => nameof(StringRequestMatchType.EndsWith),
            StringRequestMatchType.Equals => nameof(StringRequestMatchType.Equals),
            StringRequestMatchType.NotContains => nameof(StringRequestMatchType.NotContains),
            StringRequestMatchType.NotStartsWith => nameof(StringRequestMatchType.NotStartsWith),
            StringRequestMatchType.NotRegex => nameof(StringRequestMatchType.NotRegex),
            StringRequestMatchType.NotEndsWith => nameof(StringRequestMatchType.NotEndsWith),
            StringRequestMatchType.NotEquals => nameof(StringRequestMatchType.NotEquals),
            _ => value.ToString()
        };
        /// <summary>Gets readable name of the value</summary>
        public static string GetDisplayName(this StringRequestMatchType value) => value switch
        {
            StringRequestMatchType.Contains => "Contains",
            StringRequestMatchType.StartsWith => "Starts With",
            StringRequestMatchType.Regex => "Regex",
            StringRequestMatchType.EndsWith => "Ends With",
            StringRequestMatchType.Equals => "Equals",
            StringRequestMatchType.NotContains => "Doesn't Contain",
            StringRequestMatchType.NotStartsWith => "Doesn't Start With",
            StringRequestMatchType.NotRegex => "Negated Regex",
            StringRequestMatchType.NotEndsWith => "Doesn't End With",
            StringRequestMatchType.NotEquals => "Not Equals",
            _ => value.ToString()
        };
        /// <summary>Gets a descriptive text of the value</summary>
        public static string? GetDescriptionText(this StringRequestMatchType value) => value switch
        {
            StringRequestMatchType.Contains => "Found anywhere in the string.",
            StringRequestMatchType.StartsWith => "Found at the start of the string.",
            StringRequestMatchType.Regex => "Regex match - beware of performance impact.",
            StringRequestMatchType.EndsWith => "Found at the end of the string.",
            StringRequestMatchType.Equals => "Matches exactly.",
            StringRequestMatchType.NotContains => "Not found anywhere in the string.",
            StringRequestMatchType.NotStartsWith => "Not found at the start of the string.",
            StringRequestMatchType.NotRegex => "Regex doesn't match - beware of performance impact.",
            StringRequestMatchType.NotEndsWith => "Not found at the end of the string.",
            StringRequestMatchType.NotEquals => "Anything but provided value matches.",
            _ => null
        };
        /// <summary>Checks whether the value is defined.</summary>
        /// <param name="value">Value to check.</param>
        /// <returns><see langword="true"/> if defined, otherwise <see langword="false"/>.</returns>
        public static bool IsDefined(this StringRequestMatchType value) => value switch
        {
            StringRequestMatchType.Contains => true,
            StringRequestMatchType.StartsWith => true,
            StringRequestMatchType.Regex => true,
            StringRequestMatchType.EndsWith => true,
            StringRequestMatchType.Equals => true,
            StringRequestMatchType.NotContains => true,
            StringRequestMatchType.NotStartsWith => true,
            StringRequestMatchType.NotRegex => true,
            StringRequestMatchType.NotEndsWith => true,
            StringRequestMatchType.NotEquals => true,
            _ => false
        };

        /// <summary>Converts string representation of an enum to a value.</summary>
        /// <param name="value">String representation of the enum.</param>
        /// <param name="ignoreCase">Should the string be parsed case-insensitively.</param>
        /// <param name="result">Parsed value.</param>
        /// <returns><see cref="true" /> if parse succeeded, otherwise <see cref="false" />.</returns>
        public static bool TryParse([NotNullWhen(true)] string? value, bool ignoreCase, out StringRequestMatchType result)
        {
            // Null fails immediately, and NotNullWhen(true) lets callers assume a non-null input
            // after a true result.
            if (value == null)
            {
                result = default;
                // Returning default keeps the out parameter assigned, but its value has no meaning
                // on failure.
                return false;
            }

            // Numeric text is tried first and cast straight to the enum without a definedness
            // check, so "2" and "99" both return true; IsDefined tells the two apart.
            if (int.TryParse(value, out int intResult))
            {
                // For example, " 3 " becomes the member whose numeric value is 3, whatever the
                // ignoreCase flag says.
                result = (StringRequestMatchType)intResult;
                return true;
            }

            // Trimming matters only for name matching, because int.TryParse already accepts
            // surrounding spaces with its default number style.
            value = value.Trim();
            // With ignoreCase, "notregex" parses to NotRegex; without it, only the exact spelling
            // does, as in the two-argument overload.
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            // Each member name is compared in turn, and since the names are distinct, at most one
            // branch can succeed.
            if (value.Equals(nameof(StringRequestMatchType.Contains), comparison))
            {
                result = StringRequestMatchType.Contains;
                return true;
            }
            if (value.Equals(nameof(StringRequestMatchType.StartsWith), comparison))
            {
                result = StringRequestMatchType.StartsWith;
                return true;
            }
            // Regex is tested before NotRegex, but the order has no effect because each comparison
            // is a full-string equality, not a prefix test.
            if (value.Equals(nameof(StringRequestMatchType.Regex), comparison))
            {
                result = StringRequestMatchType.Regex;
                return true;
            }
            if (value.Equals(nameof(StringRequestMatchType.EndsWith), comparison))
            {
                result = StringRequestMatchType.EndsWith;
                return true;
            }
            if (value.Equals(nameof(StringRequestMatchType.Equals), comparison))
            {
                result = StringRequestMatchType.Equals;
                return true;
            }
            // Negated names are separate entries rather than a "Not" prefix on a base name, so
            // "NotContains" is parsed by its own comparison.
            if (value.Equals(nameof(StringRequestMatchType.NotContains), comparison))
            {
                result = StringRequestMatchType.NotContains;
                return true;
            }
            if (value.Equals(nameof(StringRequestMatchType.NotStartsWith), comparison))
            {
                result = StringRequestMatchType.NotStartsWith;
                return true;
            }
            if (value.Equals(nameof(StringRequestMatchType.NotRegex), comparison))
            {
                result = StringRequestMatchType.NotRegex;
                return true;
            }
            if (value.Equals(nameof(StringRequestMatchType.NotEndsWith), comparison))
            {
                result = StringRequestMatchType.NotEndsWith;
                return true;
            }
            if (value.Equals(nameof(StringRequestMatchType.NotEquals), comparison))
            {
                result = StringRequestMatchType.NotEquals;
                return true;
            }

            // No name matched, so parsing fails with the default value. For example, the display
            // name "Starts With" is rejected because of its space.
            result = default;
            return false;
        }
        /// <summary>Converts string representation of an enum to a value.</summary>
        /// <param name="value">String representation of the enum.</param>
        /// <param name="result">Parsed value.</param>
        /// <returns><see cref="true" /> if parse succeeded, otherwise <see cref="false" />.</returns>
        public static bool TryParse([NotNullWhen(true)] string? value, out StringRequestMatchType result) => TryParse(value, false, out result);

        /// <summary>Attempts fetching values of <see cref="StringRequestMatchType" />.</summary>
        public static StringRequestMatchType[] GetValues() => new StringRequestMatchType[]
        {
            StringRequestMatchType.Contains,
            StringRequestMatchType.StartsWith,
            StringRequestMatchType.Regex,
            StringRequestMatchType.EndsWith,
            StringRequestMatchType.Equals,
            StringRequestMatchType.NotContains,
            StringRequestMatchType.NotStartsWith,
            StringRequestMatchType.NotRegex,
            StringRequestMatchType.NotEndsWith,
            StringRequestMatchType.NotEquals
        };
    }
}
