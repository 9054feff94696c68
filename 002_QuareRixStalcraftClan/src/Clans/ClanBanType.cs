/*
 * Defines the kinds of clan ban, numbered 1 to 4 with no zero member. An extension class gives
 * each kind its member name, display name and description text, checks whether a value is defined,
 * and parses a kind from a name or an integer. Every string sits in a hand-written switch that
 * repeats the DisplayName and DescriptionText attributes, so the two have to be kept in step by
 * hand.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Not a flags enum: a value is one ban kind. default(ClanBanType) is 0, which is no member, so
    /// IsDefined returns false for it, and TryParse uses it as its failure result.
    /// </summary>
    public enum ClanBanType
    {
        [DisplayName("Global Ban"), DescriptionText("This clan will not be accessible on the website, and it will not appear on clans list.")]
        Global = 1,
        [DisplayName("Editing Information"), DescriptionText("This clan is accessible, but editing of clan information has been blocked.")]
        AnyEditing = 2,
        [DisplayName("Gaining Views"), DescriptionText("This clan is accessible, but its views (popularity) will not be counted.")]
        Views = 3,
        [DisplayName("Displaying Description"), DescriptionText("This clan is accessible, but its description will be hidden.")]
        DisplayingDescription = 4
    }

    public static class ClanBanTypeExtensions
    {
        /// <summary>
        /// Any number outside 1 to 4 falls back to the runtime's ToString, so 0 gives "0".
        /// </summary>
        public static string ToStringFast(this ClanBanType value)
        {
            return value switch
            {
                ClanBanType.Global => nameof(ClanBanType.Global),
                ClanBanType.AnyEditing => nameof(ClanBanType.AnyEditing),
                ClanBanType.Views => nameof(ClanBanType.Views),
                ClanBanType.DisplayingDescription => nameof(ClanBanType.DisplayingDescription),
                _ => value.ToString()
            };
        }

        public static string GetDisplayName(this ClanBanType value)
        {
            return value switch
            {
                ClanBanType.Global => "Global Ban",
                ClanBanType.AnyEditing => "Editing Information",
                ClanBanType.Views => "Gaining Views",
                ClanBanType.DisplayingDescription => "Displaying Description",
                _ => value.ToString()
            };
        }

        /// <summary>
        /// Returns null for 0 or any other undefined number.
        /// </summary>
        public static string GetDescriptionText(this ClanBanType value)
        {
            return value switch
            {
                ClanBanType.Global => "This clan will not be accessible on the website, and it will not appear on clans list.",
                ClanBanType.AnyEditing => "This clan is accessible, but editing of clan information has been blocked.",
                ClanBanType.Views => "This clan is accessible, but its views (popularity) will not be counted.",
                ClanBanType.DisplayingDescription => "This clan is accessible, but its description will be hidden.",
                _ => null
            };
        }

        public static bool IsDefined(this ClanBanType value)
        {
            return value switch
            {
                ClanBanType.Global => true,
                ClanBanType.AnyEditing => true,
                ClanBanType.Views => true,
                ClanBanType.DisplayingDescription => true,
                _ => false,
            };
        }

        /// <summary>
        /// Integers are cast without a range check, so "7" succeeds even though IsDefined returns
        /// false for 7. Otherwise the trimmed text must equal a member name, and there is no list
        /// parsing, so "Global,Views" fails.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out ClanBanType result)
        {
            if (value == null)
            {
                result = default;
                return false;
            }

            // resolve numeric values - flags and regular enum values
            if (int.TryParse(value, out int numVal))
            {
                result = (ClanBanType)numVal;
                return true;
            }

            // resolve written out single value
            value = value.Trim();
            StringComparison comp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (value.Equals(nameof(ClanBanType.Global), comp))
            {
                result = ClanBanType.Global;
                return true;
            }
            if (value.Equals(nameof(ClanBanType.AnyEditing), comp))
            {
                result = ClanBanType.AnyEditing;
                return true;
            }
            if (value.Equals(nameof(ClanBanType.Views), comp))
            {
                result = ClanBanType.Views;
                return true;
            }
            if (value.Equals(nameof(ClanBanType.DisplayingDescription), comp))
            {
                result = ClanBanType.DisplayingDescription;
                return true;
            }
            // The failure result is 0, which is not a member.
            result = default;
            return false;
        }
        /// <summary>
        /// Case-sensitive by default.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, out ClanBanType result) => TryParse(value, false, out result);

        /// <summary>
        /// Gets all possible values for this type.
        /// </summary>
        /// <returns>All possible values.</returns>
        public static ClanBanType[] GetValues()
        {
            // Ordered by value, 1 through 4.
            return
            [
                ClanBanType.Global,
                ClanBanType.AnyEditing,
                ClanBanType.Views,
                ClanBanType.DisplayingDescription
            ];
        }
    }
}
