/*
 * Gives CharacterStatCompareWinningCondition string conversion, display labels, descriptions, a
 * membership check, parsing and a member list. Everything is hand-written as switches over the
 * three members None, Greater and Lesser. The display names currently equal the member names, so
 * ToStringFast and GetDisplayName return the same strings for defined values and differ only if
 * one switch is edited. Adding a member means updating every switch, TryParse and GetValues
 * together.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan.Characters
{
    public static class CharacterStatCompareWinningConditionExtensions
    {
        /// <summary>
        /// Returns the literal member name, and uses Enum.ToString for values outside the three
        /// listed.
        /// </summary>
        public static string ToStringFast(this CharacterStatCompareWinningCondition value)
        {
            return value switch
            {
                CharacterStatCompareWinningCondition.None => "None",
                CharacterStatCompareWinningCondition.Greater => "Greater",
                CharacterStatCompareWinningCondition.Lesser => "Lesser",
                _ => value.ToString(),
            };
        }

        public static string GetDisplayName(this CharacterStatCompareWinningCondition value)
        {
            return value switch
            {
                CharacterStatCompareWinningCondition.None => "None",
                CharacterStatCompareWinningCondition.Greater => "Greater",
                CharacterStatCompareWinningCondition.Lesser => "Lesser",
                _ => value.ToString(),
            };
        }

        /// <summary>
        /// Unlisted values get null instead of a string, unlike the two methods above.
        /// </summary>
        public static string GetDescriptionText(this CharacterStatCompareWinningCondition value)
        {
            return value switch
            {
                CharacterStatCompareWinningCondition.None => "This stat does not compare values.",
                CharacterStatCompareWinningCondition.Greater => "This stat is green when value is greater.",
                CharacterStatCompareWinningCondition.Lesser => "This stat is green when value is lesser.",
                _ => null,
            };
        }

        /// <summary>
        /// True only for None, Greater and Lesser. Any other integer cast into the enum gives
        /// false.
        /// </summary>
        public static bool IsDefined(this CharacterStatCompareWinningCondition value)
        {
            return value switch
            {
                CharacterStatCompareWinningCondition.None or CharacterStatCompareWinningCondition.Greater or CharacterStatCompareWinningCondition.Lesser => true,
                _ => false,
            };
        }

        /// <summary>
        /// Fails with default on null. An integer string is cast directly and returns true even
        /// when it names no member. Otherwise the trimmed text is compared ordinally against the
        /// three names, for example "LESSER" gives Lesser only with ignoreCase true.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out CharacterStatCompareWinningCondition result)
        {
            if (value == null) 
            {
                result = default;
                return false;
            }

            // The integer check runs before Trim, and Int32.TryParse by default already accepts
            // surrounding whitespace, so " 2 " succeeds here.
            if (Int32.TryParse(value, out int number))
            {
                result = (CharacterStatCompareWinningCondition)number;
                return true;
            }

            value = value.Trim();
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (value.Equals("None", comparison))
            {
                result = CharacterStatCompareWinningCondition.None;
                return true;
            }
            if (value.Equals("Greater", comparison))
            {
                result = CharacterStatCompareWinningCondition.Greater;
                return true;
            }
            if (value.Equals("Lesser", comparison))
            {
                result = CharacterStatCompareWinningCondition.Lesser;
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Case-sensitive shortcut: "greater" fails.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, out CharacterStatCompareWinningCondition result)
            => TryParse(value, ignoreCase: false, out result);

        /// <summary>
        /// Returns a freshly built array each call, listed in the order None, Greater, Lesser.
        /// </summary>
        public static CharacterStatCompareWinningCondition[] GetValues()
        {
            return new[] {
                CharacterStatCompareWinningCondition.None, 
                CharacterStatCompareWinningCondition.Greater,
                CharacterStatCompareWinningCondition.Lesser
            };
        }
    }
}
