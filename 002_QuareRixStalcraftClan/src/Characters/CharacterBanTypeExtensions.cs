/*
 * Gives CharacterBanType string conversion, display labels, descriptions, a membership check,
 * parsing and a list of its members, all through explicit switches and string comparisons instead
 * of reflection. Every method handles the same three members: Views, Leaderboard and
 * DisplayingDescription. A new member therefore has to be added to each switch, to TryParse and to
 * GetValues. Until then it falls to each method's fallback branch.
 */
using System.Diagnostics.CodeAnalysis;
using System;

namespace QuareRix.StalcraftClan.Characters
{
    public static class CharacterBanTypeExtensions
    {
        /// <summary>
        /// Returns the member name as a literal string, and falls back to Enum.ToString for any
        /// value not listed.
        /// </summary>
        public static string ToStringFast(this CharacterBanType value)
        {
            return value switch
            {
                CharacterBanType.Views => "Views",
                CharacterBanType.Leaderboard => "Leaderboard",
                CharacterBanType.DisplayingDescription => "DisplayingDescription",
                _ => value.ToString(),
            };
        }

        public static string GetDisplayName(this CharacterBanType value)
        {
            return value switch
            {
                CharacterBanType.Views => "Gaining Views",
                CharacterBanType.Leaderboard => "Appearing on Leaderboard",
                CharacterBanType.DisplayingDescription => "Displaying Description",
                _ => value.ToString(),
            };
        }

        /// <summary>
        /// Returns null rather than a fallback string for unlisted values, so callers must cope
        /// with a missing description.
        /// </summary>
        public static string GetDescriptionText(this CharacterBanType value)
        {
            return value switch
            {
                CharacterBanType.Views => "The character cannot gain any views and will not appear on popular table.",
                CharacterBanType.Leaderboard => "The character cannot appear on leaderboard.",
                CharacterBanType.DisplayingDescription => "This character is accessible, but its description will be hidden.",
                _ => null,
            };
        }

        public static bool IsDefined(this CharacterBanType value)
        {
            return value switch
            {
                CharacterBanType.Views
                or CharacterBanType.Leaderboard
                or CharacterBanType.DisplayingDescription => true,
                _ => false,
            };
        }

        /// <summary>
        /// Null fails with default. A numeric string is cast as is with no check against the named
        /// members, so "42" returns true and IsDefined then reports false. Other input is trimmed
        /// and matched ordinally, so " views " matches Views only when ignoreCase is true.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out CharacterBanType result)
        {
            if (value == null) 
            {
                result = default;
                return false;
            }

            if (Int32.TryParse(value, out int number))
            {
                result = (CharacterBanType)number;
                return true;
            }

            value = value.Trim();
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (value.Equals("Views", comparison))
            {
                result = CharacterBanType.Views;
                return true;
            }
            if (value.Equals("Leaderboard", comparison))
            {
                result = CharacterBanType.Leaderboard;
                return true;
            }
            if (value.Equals("DisplayingDescription", comparison))
            {
                result = CharacterBanType.DisplayingDescription;
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Case-sensitive form, so "views" fails here.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, out CharacterBanType result)
            => TryParse(value, ignoreCase: false, out result);

        /// <summary>
        /// Builds a new array on each call, so a caller that changes it does not affect later
        /// callers.
        /// </summary>
        public static CharacterBanType[] GetValues()
        {
            return new[] {
                CharacterBanType.Views, 
                CharacterBanType.Leaderboard,
                CharacterBanType.DisplayingDescription
            };
        }
    }
}
