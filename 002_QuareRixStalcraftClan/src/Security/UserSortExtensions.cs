using System;
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan.Security
{
    /// <summary>Contains extension methods related to <see cref="UserSort"/>.</summary>
    public static class UserSortExtensions
    {
        /// <summary>Gets string value of this enum value. Use this instead of <see cref="Enum.ToString()"/>, due to it being up to 75x faster.</summary>
        /// <param name="value">Enum value to get string value for.</param>
        /// <returns>Stringified <paramref name="value"/>.</returns>
        public static string ToStringFast(this UserSort value)
        {
            // Known values map through nameof, so renaming an enum member keeps the strings in
            // sync. Undefined values fall back to Enum.ToString, which gives their number.
            return value switch
            {
                UserSort.FirstLoginDateDesc => nameof(UserSort.FirstLoginDateDesc),
                UserSort.FirstLoginDateAsc => nameof(UserSort.FirstLoginDateAsc),
                _ => value.ToString()
            };
        }
        /// <summary>Gets display name for the sort.</summary>
        /// <param name="value">Enum value to get display for.</param>
        /// <returns>Name of the sort, to be displayed to user.</returns>
        public static string GetDisplayName(this UserSort value)
        {
            // Undefined values show their raw ToString text.
            return value switch
            {
                UserSort.FirstLoginDateDesc => "First Login Date (Descending)",
                UserSort.FirstLoginDateAsc => "First Login Date (Ascending)",
                _ => value.ToString()
            };
        }
        /// <summary>Gets description for the sort.</summary>
        /// <param name="value">Enum value to get display for.</param>
        /// <returns>Description for given value.</returns>
        public static string GetDescriptionText(this UserSort value)
        {
            // Every value currently has no description and returns null.
            return value switch
            {
                _ => null
            };
        }
        /// <summary>Checks if given value is valid/defined.</summary>
        /// <param name="value">Value to check.</param>
        /// <returns>True if defined, otherwise false.</returns>
        public static bool IsDefined(this UserSort value)
        {
            // Only the two named members count as defined. A cast such as (UserSort)5 returns
            // false.
            return value switch
            {
                UserSort.FirstLoginDateDesc => true,
                UserSort.FirstLoginDateAsc => true,
                _ => false
            };
        }
        /// <summary>Tries to parse an int or word to this enum.</summary>
        /// <param name="value">Word or number representing string value of this enum.</param>
        /// <param name="ignoreCase">Whether casing should be ignored.</param>
        /// <param name="result">Result on success. Always set, either to the result or default.</param>
        /// <returns>True if success, otherwise false.</returns>
        public static bool TryParse([NotNullWhen(returnValue: true)] string value, bool ignoreCase, out UserSort result)
        {
            // Any integer is accepted before names are tried, even an undefined one: "99" succeeds
            // as (UserSort)99. Check IsDefined when that matters.
            if (value is null)
            { result = default; return false; }

            // try int
            if (Int32.TryParse(value, out int intVal))
            { result = (UserSort)intVal; return true; }
            // Trimming applies only to name matching. The integer parse already tolerates
            // surrounding spaces.
            value = value.Trim();
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            // try direct value
            if (value.Equals(nameof(UserSort.FirstLoginDateDesc), comparison))
            { result = UserSort.FirstLoginDateDesc; return true; }
            if (value.Equals(nameof(UserSort.FirstLoginDateAsc), comparison))
            { result = UserSort.FirstLoginDateAsc; return true; }

            // On failure the result is always the zero value.
            result = default;
            return false;
        }
        /// <inheritdoc cref="TryParse(string, bool, out UserSort)"/>
        public static bool TryParse([NotNullWhen(returnValue: true)] string value, out UserSort result) => TryParse(value, false, out result);
        /// <summary>Gets all possible enum values.</summary>
        /// <remarks>This method produces a new allocation do not use it at the critical path.</remarks>
        public static UserSort[] GetValues()
        {
            // A new array is built on every call.
            return new UserSort[]
            {
                UserSort.FirstLoginDateDesc,
                UserSort.FirstLoginDateAsc
            };
        }

        /// <summary>Gets string value of this enum to be used in URLs and query strings.</summary>
        /// <param name="value">Enum value to get string value for.</param>
        /// <returns>Stringified <paramref name="value"/>.</returns>
        public static string ToQueryStringValue(this UserSort value)
        {
            // Query values differ from the enum names. Undefined values are written as their
            // number, which the integer branch of TryParseQueryStringValue reads back.
            return value switch
            {
                UserSort.FirstLoginDateDesc => "firstLoginDesc",
                UserSort.FirstLoginDateAsc => "firstLoginAsc",
                _ => ((int)value).ToString()
            };
        }
        /// <summary>Tries to parse a string from URL or query string to this enum.</summary>
        /// <param name="value">Word or number representing string value of this enum.</param>
        /// <param name="ignoreCase">Whether casing should be ignored.</param>
        /// <param name="result">Result on success. Always set, either to the result or default.</param>
        /// <returns>True if success, otherwise false.</returns>
        public static bool TryParseQueryStringValue([NotNullWhen(returnValue: true)] string value, bool ignoreCase, out UserSort result)
        {
            // The overload without ignoreCase ignores case here, unlike TryParse, which is case
            // sensitive by default.
            if (value is null)
            { result = default; return false; }

            // try int
            if (Int32.TryParse(value, out int intVal))
            { result = (UserSort)intVal; return true; }
            value = value.Trim();
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            // try value
            if (value.Equals("firstLoginDesc", comparison))
            { result = UserSort.FirstLoginDateDesc; return true; }
            // Short query forms are tried first.
            if (value.Equals("firstLoginAsc", comparison))
            { result = UserSort.FirstLoginDateAsc; return true; }

            // try parsing from default value representation
            if (value.Equals(nameof(UserSort.FirstLoginDateDesc), comparison))
            { result = UserSort.FirstLoginDateDesc; return true; }
            // Enum names are also accepted, so ToStringFast output parses back here.
            if (value.Equals(nameof(UserSort.FirstLoginDateAsc), comparison))
            { result = UserSort.FirstLoginDateAsc; return true; }

            // On failure the result is always the zero value.
            result = default;
            return false;
        }
        /// <inheritdoc cref="TryParseQueryStringValue(string, bool, out UserSort)"/>
        public static bool TryParseQueryStringValue([NotNullWhen(returnValue: true)] string value, out UserSort result) => TryParseQueryStringValue(value, true, out result);
    }
}
