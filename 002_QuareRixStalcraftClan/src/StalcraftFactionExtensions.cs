using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Security;

namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Hand-written helpers for the StalcraftFaction flags enum, including the short lower-case
    /// forms used in web query strings.
    /// </summary>
    public static class StalcraftFactionExtensions
    {
        /// <summary>Returns the enum's <see cref="string"/> representation, without reflecting to call <see cref="Enum.ToString()" /> that has very high stack memory allocation.</summary>
        /// <param name="value">Enum value to get representation from</param>
        /// <returns>String representation of <paramref name="value"/></returns>
        [Pure]
        public static string ToStringFast(this StalcraftFaction value)
        {
            return value switch
            {
                StalcraftFaction.Loners => nameof(StalcraftFaction.Loners),
                StalcraftFaction.Bandits => nameof(StalcraftFaction.Bandits),
                StalcraftFaction.Duty => nameof(StalcraftFaction.Duty),
                StalcraftFaction.Freedom => nameof(StalcraftFaction.Freedom),
                StalcraftFaction.Mercenaries => nameof(StalcraftFaction.Mercenaries),
                StalcraftFaction.Covenant => nameof(StalcraftFaction.Covenant),
                StalcraftFaction.BaseFactions => nameof(StalcraftFaction.BaseFactions),
                StalcraftFaction.SubFactions => nameof(StalcraftFaction.SubFactions),
                StalcraftFaction.All => nameof(StalcraftFaction.All),
                _ => value.ToString()
            };
        }

        /// <summary>Returns nice, human-readable name of the enum value. For flags, each set flag will be resolved into its name.</summary>
        /// <param name="value">Enum value to get name of</param>
        /// <returns>Name for <paramref name="value"/></returns>
        [Pure]
        public static string GetDisplayName(this StalcraftFaction value)
        {
            // Loners are shown to users as "Stalkers", matching the query form "stalkers".
            return value switch
            {
                StalcraftFaction.Loners => "Stalkers",
                StalcraftFaction.Bandits => "Bandits",
                StalcraftFaction.Duty => "Duty",
                StalcraftFaction.Freedom => "Freedom",
                StalcraftFaction.Mercenaries => "Mercenaries",
                StalcraftFaction.Covenant => "Covenant",
                StalcraftFaction.BaseFactions => "Base Factions",
                StalcraftFaction.SubFactions => "Subfactions",
                StalcraftFaction.All => "All",
                _ => value.ToString(),
            };
        }

        /// <summary>Returns one-sentence detailed description of the enum value.</summary>
        /// <param name="value">Enum value to get description of</param>
        /// <returns>Description for <paramref name="value"/>, or <see langword="null"/> if no description is defined</returns>
        [Pure]
        public static string GetDescriptionText(this StalcraftFaction value)
        {
            return value switch
            {
                _ => null,
            };
        }

        /// <summary>Returns <see langword="true"/> if <paramref name="value"/> has all the <paramref name="flag"/> flags set.</summary>
        /// <param name="value">Enum flag value to check for <paramref name="flag"/> flag</param>
        /// <param name="flag">Flag value to check as set within <paramref name="value"/></param>
        /// <returns><see langword="true" /> if <paramref name="value" /> has all the <paramref name="flag" /> flags set; otherwise, <see langword="false" />.</returns>
        [Pure]
        public static bool HasFlagFast(this StalcraftFaction value, StalcraftFaction flag)
        {
            // An empty flag is treated as contained in every value, same as Enum.HasFlag.
            int flagInt = (int)flag;
            if (flagInt == 0)
                return true;

            // Every bit of flag must be present, so a combined flag such as BaseFactions only
            // matches values that include all of its members.
            return (value & flag) == flag;
        }

        /// <summary>Checks if the value is defined in the enum.</summary>
        /// <param name="value">Value to check</param>
        /// <returns><see langword="true" /> if <paramref name="value"/> is defined in the enum, <see langword="false" /> otherwise</returns>
        [Pure]
        public static bool IsDefined(this StalcraftFaction value)
        {
            return value switch
            {
                StalcraftFaction.Loners => true,
                StalcraftFaction.Bandits => true,
                StalcraftFaction.Duty => true,
                StalcraftFaction.Freedom => true,
                StalcraftFaction.Mercenaries => true,
                StalcraftFaction.Covenant => true,
                StalcraftFaction.BaseFactions => true,
                StalcraftFaction.SubFactions => true,
                StalcraftFaction.All => true,
                _ => false,
            };
        }

        /// <summary>Converts a <see cref="string"/> value into the enum.</summary>
        /// <param name="value">Value to convert</param>
        /// <param name="ignoreCase">Indicates if lettercase should be ignored</param>
        /// <param name="result">Resulting enum value</param>
        /// <returns><see langword="true" /> if value was successfully parsed, <see langword="false" /> otherwise.</returns>
        [Pure, SecuritySafeCritical]
        public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out StalcraftFaction result)
        {
            if (value is null)
            {
                result = default;
                return false;
            }
            // Numeric input is cast as-is and may hold bits outside the defined flags.
            if (int.TryParse(value, out int valueInt))
            {
                result = (StalcraftFaction)valueInt;
                return true;
            }

            // try parse as multiple values
            if (value.IndexOfAny(_flagsParseSplit) > 0)
            {
                StalcraftFaction flags = 0;
                // Empty pieces from doubled separators are dropped, but one unknown piece fails
                // the whole parse.
                foreach (string subVal in value.Split(_flagsParseSplit, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (TryParse(subVal, ignoreCase, out StalcraftFaction subResult))
                        flags |= subResult;
                    else
                    {
                        result = default;
                        return false;
                    }
                }
                result = flags;
                return true;
            }

            value = value.Trim();
            StringComparison cmp = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;
            if (value.Equals(nameof(StalcraftFaction.Loners), cmp)) { result = StalcraftFaction.Loners; return true; }
            if (value.Equals(nameof(StalcraftFaction.Bandits), cmp)) { result = StalcraftFaction.Bandits; return true; }
            if (value.Equals(nameof(StalcraftFaction.Duty), cmp)) { result = StalcraftFaction.Duty; return true; }
            if (value.Equals(nameof(StalcraftFaction.Freedom), cmp)) { result = StalcraftFaction.Freedom; return true; }
            if (value.Equals(nameof(StalcraftFaction.Mercenaries), cmp)) { result = StalcraftFaction.Mercenaries; return true; }
            if (value.Equals(nameof(StalcraftFaction.Covenant), cmp)) { result = StalcraftFaction.Covenant; return true; }
            if (value.Equals(nameof(StalcraftFaction.BaseFactions), cmp)) { result = StalcraftFaction.BaseFactions; return true; }
            if (value.Equals(nameof(StalcraftFaction.SubFactions), cmp)) { result = StalcraftFaction.SubFactions; return true; }
            if (value.Equals(nameof(StalcraftFaction.All), cmp)) { result = StalcraftFaction.All; return true; }

            result = default;
            return false;
        }

        /// <summary>Converts a <see cref="string"/> value into the enum.</summary>
        /// <param name="value">Value to convert</param>
        /// <param name="result">Resulting enum value</param>
        /// <returns><see langword="true" /> if value was successfully parsed, <see langword="false" /> otherwise.</returns>
        [Pure, SecuritySafeCritical]
        public static bool TryParse([NotNullWhen(true)] string value, out StalcraftFaction result)
            => TryParse(value, ignoreCase: false, out result);


        /// <summary>Performs a flags "OR" reduce on a set of flags to combine them into a single value.</summary>
        /// <param name="values">Values to reduce</param>
        /// <returns>Single combined value, or <see langword="null"/> if <paramref name="values"/> are empty</returns>
        [Pure]
        public static StalcraftFaction? BuildEnumFlags(this IEnumerable<StalcraftFaction> values)
        {
            // Empty input returns null rather than 0, so callers can tell "no filter" from an
            // empty flag set. Any materialises the sequence once before the loop walks it again.
            if (values is null || !values.Any())
                return null;
            int value = 0;
            foreach (StalcraftFaction val in values)
                value |= (int)val;
            return (StalcraftFaction)value;
        }

        /// <summary>Returns list of all values for <see cref="StalcraftFaction"/>.</summary>
        /// <returns>List of all values</returns>
        [Pure]
        public static StalcraftFaction[] GetValues()
        {
            return new StalcraftFaction[]
            {
                StalcraftFaction.Loners,
                StalcraftFaction.Bandits,
                StalcraftFaction.Duty,
                StalcraftFaction.Freedom,
                StalcraftFaction.Mercenaries,
                StalcraftFaction.Covenant,
                StalcraftFaction.BaseFactions,
                StalcraftFaction.SubFactions,
                StalcraftFaction.All,
            };
        }

        /// <summary>
        /// Gets all values from <paramref name="flags"/> that are set on the flags.
        /// Result will be empty if no flags were set.
        /// </summary>
        /// <param name="flags">Flags to get values from</param>
        /// <returns>Set flags values from <paramref name="flags"/></returns>
        [Pure]
        public static IEnumerable<StalcraftFaction> GetSetFlagsValues(this StalcraftFaction flags)
        {
            // Walks the defined values in declaration order with flag as a single power-of-two
            // bit, so each single-bit value is reported once when set.
            int flag = 1;
            int lastFlag = int.MinValue;
            foreach (StalcraftFaction val in GetValues())
            {
                int valInt = (int)val;
                // get to either the point where this enum's flag bit is set, or where there's a gap in flags
                while (flag < valInt)
                    flag <<= 1;
                // Combined values such as BaseFactions never equal a single bit and lastFlag stays
                // at int.MinValue, so only the single factions listed before them can be yielded.
                if (flag == valInt && flags.HasFlagFast(val))
                    yield return val;
                else if (lastFlag == valInt && flags.HasFlagFast(val))
                    yield return val;
            }
        }

        /// <summary>Counts how many flags are set on <paramref name="flags"/>.</summary>
        /// <param name="flags">Flags to count</param>
        /// <returns>Number of set flags in <paramref name="flags"/></returns>
        public static int GetSetFlagsCount(this StalcraftFaction flags)
        {
            // See: https://stackoverflow.com/a/54935340
            int value = (int)flags;
            // Each step clears the lowest set bit, so the loop runs once per set bit; 0b1011 takes
            // three passes and gives 3.
            int count = 0;
            while (value != 0)
            {
                value = value & (value - 1);
                count++;
            }
            return count;
        }


        /// <summary>Returns the enum's <see cref="string"/> representation used in URL query strings.</summary>
        /// <param name="value">Enum value to get representation from</param>
        /// <param name="asIntAfter">Maximum number of flags being set before <paramref name="value"/> is converted the integer value instead of flag names</param>
        /// <returns>String representation of <paramref name="value"/></returns>
        [Pure]
        public static string ToQueryStringValue(this StalcraftFaction value, int? asIntAfter = null)
        {
            int factionCount = GetSetFlagsCount(value);
            // asIntAfter 0 always forces the number; otherwise more set flags than asIntAfter
            // does. With asIntAfter 2 and three factions set, the output is the integer.
            if (asIntAfter is not null && (asIntAfter == 0 || asIntAfter < factionCount))
                return ((int)value).ToString();
            if (factionCount > 1)
                return string.Join(' ', GetSetFlagsValues(value).Select(v => v.ToQueryStringValue()));
            return value switch
            {
                StalcraftFaction.Loners => "stalkers",
                StalcraftFaction.Bandits => "bandits",
                StalcraftFaction.Duty => "duty",
                StalcraftFaction.Freedom => "freedom",
                StalcraftFaction.Mercenaries => "merc",
                StalcraftFaction.Covenant => "covenant",
                StalcraftFaction.BaseFactions => nameof(StalcraftFaction.BaseFactions),
                StalcraftFaction.SubFactions => nameof(StalcraftFaction.SubFactions),
                StalcraftFaction.All => nameof(StalcraftFaction.All),
                _ => ((int)value).ToString()
            };
        }

        /// <summary>Converts enum value reflection from <paramref name="value"/> parameter into the enum.</summary>
        /// <param name="value">Reflection to convert</param>
        /// <param name="ignoreCase">Indicates if enum name's lettercase should be ignored</param>
        /// <param name="result">Resulting value</param>
        /// <returns><see langword="true" /> if value was successfully parsed, <see langword="false" /> otherwise.</returns>
        public static bool TryParseQueryStringValue([NotNullWhen(true)] string value, bool ignoreCase, out StalcraftFaction result)
        {
            if (value is null)
            {
                result = default;
                return false;
            }
            if (int.TryParse(value, out int valueInt))
            {
                result = (StalcraftFaction)valueInt;
                return true;
            }

            // try parse as multiple values
            if (value.IndexOfAny(_flagsParseSplit) > 0)
            {
                StalcraftFaction flags = 0;
                foreach (string subVal in value.Split(_flagsParseSplit, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (TryParseQueryStringValue(subVal, ignoreCase, out StalcraftFaction subResult))
                        flags |= subResult;
                    else
                    {
                        result = default;
                        return false;
                    }
                }
                result = flags;
                return true;
            }

            value = value.Trim();
            StringComparison cmp = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;
            if (value.Equals("stalkers", cmp)) { result = StalcraftFaction.Loners; return true; }
            if (value.Equals("bandits", cmp)) { result = StalcraftFaction.Bandits; return true; }
            if (value.Equals("duty", cmp)) { result = StalcraftFaction.Duty; return true; }
            if (value.Equals("freedom", cmp)) { result = StalcraftFaction.Freedom; return true; }
            if (value.Equals("merc", cmp)) { result = StalcraftFaction.Mercenaries; return true; }
            if (value.Equals("covenant", cmp)) { result = StalcraftFaction.Covenant; return true; }
            if (value.Equals(nameof(StalcraftFaction.Loners), cmp)) { result = StalcraftFaction.Loners; return true; }
            if (value.Equals(nameof(StalcraftFaction.Bandits), cmp)) { result = StalcraftFaction.Bandits; return true; }
            if (value.Equals(nameof(StalcraftFaction.Duty), cmp)) { result = StalcraftFaction.Duty; return true; }
            if (value.Equals(nameof(StalcraftFaction.Freedom), cmp)) { result = StalcraftFaction.Freedom; return true; }
            if (value.Equals(nameof(StalcraftFaction.Mercenaries), cmp)) { result = StalcraftFaction.Mercenaries; return true; }
            if (value.Equals(nameof(StalcraftFaction.Covenant), cmp)) {  result = StalcraftFaction.Covenant; return true; }
            if (value.Equals(nameof(StalcraftFaction.BaseFactions), cmp)) { result = StalcraftFaction.BaseFactions; return true; }
            if (value.Equals(nameof(StalcraftFaction.SubFactions), cmp)) { result = StalcraftFaction.SubFactions; return true; }
            if (value.Equals(nameof(StalcraftFaction.All), cmp)) { result = StalcraftFaction.All; return true; }

            result = default;
            return false;
        }

        /// <summary>Converts enum value reflection from <paramref name="value"/> parameter into the enum after ignoring letter case.</summary>
        /// <param name="value">Reflection to convert</param>
        /// <param name="result">Resulting value</param>
        /// <returns><see langword="true" /> if value was successfully parsed, <see langword="false" /> otherwise.</returns>
        public static bool TryParseQueryStringValue([NotNullWhen(true)] string value, out StalcraftFaction result)
            => TryParseQueryStringValue(value, ignoreCase: true, out result);


        /// <summary>
        /// True when every bit of faction lies inside BaseFactions, so an empty value counts as a
        /// base faction.
        /// </summary>
        public static bool IsBaseFaction(this StalcraftFaction faction)
            => StalcraftFaction.BaseFactions.HasFlagFast(faction);

        public static bool IsSubFaction(this StalcraftFaction faction)
            => StalcraftFaction.SubFactions.HasFlagFast(faction);

        /// <summary>
        /// Only exact single sub-factions match; combined flag values always return false.
        /// </summary>
        public static bool IsSubFactionOf(this StalcraftFaction faction, StalcraftFaction baseFaction)
            => faction switch
            {
                StalcraftFaction.Duty => baseFaction == StalcraftFaction.Loners,
                StalcraftFaction.Freedom => baseFaction == StalcraftFaction.Loners,
                StalcraftFaction.Mercenaries => baseFaction == StalcraftFaction.Bandits,
                StalcraftFaction.Covenant => baseFaction == StalcraftFaction.Bandits,
                _ => false
            };

        public static bool IsSingleFaction(this StalcraftFaction faction)
            => faction switch
            {
                StalcraftFaction.Loners => true,
                StalcraftFaction.Bandits => true,
                StalcraftFaction.Duty => true,
                StalcraftFaction.Freedom => true,
                StalcraftFaction.Mercenaries => true,
                StalcraftFaction.Covenant => true,
                _ => false
            };

        /// <summary>
        /// Throws for combined or undefined values; check IsSingleFaction first when the input is
        /// not known to be one faction.
        /// </summary>
        public static StalcraftFaction GetBaseFaction(this StalcraftFaction faction)
            => faction switch
            {
                StalcraftFaction.Loners => StalcraftFaction.Loners,
                StalcraftFaction.Duty => StalcraftFaction.Loners,
                StalcraftFaction.Freedom => StalcraftFaction.Loners,
                StalcraftFaction.Bandits => StalcraftFaction.Bandits,
                StalcraftFaction.Mercenaries => StalcraftFaction.Bandits,
                StalcraftFaction.Covenant => StalcraftFaction.Bandits,
                _ => throw new ArgumentException($"Invalid faction {faction}.", nameof(faction))
            };

        /// <summary>
        /// Space and comma both separate values, matching the space-joined output of
        /// ToQueryStringValue.
        /// </summary>
        private static readonly char[] _flagsParseSplit = new char[] { ' ', ',' };
    }
}
