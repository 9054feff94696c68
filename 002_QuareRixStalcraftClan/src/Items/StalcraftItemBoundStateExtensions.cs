using System.Diagnostics.CodeAnalysis;

namespace QuareRix.StalcraftClan.Items
{
    /// <summary>Extension methods related to <see cref="StalcraftItemBoundState"/> values and flags</summary>
    public static class StalcraftItemBoundStateExtensions
    {
        /// <summary>Converts the value into string, guaranteeing good performance</summary>
        /// <param name="value">Value to convert</param>
        public static string ToStringFast(this StalcraftItemBoundState value)
        {
            // Named members map to their name constants so no reflection is involved; any other
            // value, such as a combination of flags or an undefined number, falls back to
            // Enum.ToString.
            return value switch
            {
                StalcraftItemBoundState.None => nameof(StalcraftItemBoundState.None),
                StalcraftItemBoundState.NoDropOnDeath => nameof(StalcraftItemBoundState.NoDropOnDeath),
                StalcraftItemBoundState.BindOnUse => nameof(StalcraftItemBoundState.BindOnUse),
                StalcraftItemBoundState.BindOnGet => nameof(StalcraftItemBoundState.BindOnGet),
                StalcraftItemBoundState.BindButDropOnDeath => nameof(StalcraftItemBoundState.BindButDropOnDeath),
                _ => value.ToString()
            };
        }

        /// <summary>Gets the display text for the value</summary>
        /// <param name="value">Value to get display text for</param>
        public static string GetDisplayName(this StalcraftItemBoundState value)
        {
            // Display text currently matches the member names; the fallback handles combinations
            // and undefined values the same way as ToStringFast.
            return value switch
            {
                StalcraftItemBoundState.None => nameof(StalcraftItemBoundState.None),
                StalcraftItemBoundState.NoDropOnDeath => nameof(StalcraftItemBoundState.NoDropOnDeath),
                StalcraftItemBoundState.BindOnUse => nameof(StalcraftItemBoundState.BindOnUse),
                StalcraftItemBoundState.BindOnGet => nameof(StalcraftItemBoundState.BindOnGet),
                StalcraftItemBoundState.BindButDropOnDeath => nameof(StalcraftItemBoundState.BindButDropOnDeath),
                _ => value.ToString()
            };
        }

        /// <summary>Gets the extended description for the value; <see langword="null"/> if it doesn't have one</summary>
        /// <param name="value">Value to get description for</param>
        public static string? GetDescriptionText(this StalcraftItemBoundState value)
        {
            // Every branch yields null, so callers must already handle a missing description for
            // any value.
            return value switch
            {
                StalcraftItemBoundState.None => default,
                StalcraftItemBoundState.NoDropOnDeath => default,
                StalcraftItemBoundState.BindOnUse => default,
                StalcraftItemBoundState.BindOnGet => default,
                StalcraftItemBoundState.BindButDropOnDeath => default,
                _ => default
            };
        }

        /// <summary>Checks if this flag contains another flag; supports performance-friendly alternative to Enum.HasFlag</summary>
        /// <param name="value">Value to check</param>
        /// <param name="flag">Flag to check</param>
        public static bool HasFlagFast(this StalcraftItemBoundState value, StalcraftItemBoundState flag)
        {
            // flag 0 is always present
            if ((int)flag == 0)
                return true;

            // Requires every bit of the flag to be set, not just any one of them; for example, a
            // flag with two bits matches only when both are present.
            return (value & flag) == flag;
        }

        /// <summary>Checks if the enum value is defined within the enum</summary>
        /// <param name="value">Value to check</param>
        public static bool IsDefined(this StalcraftItemBoundState value)
        {
            // Only single named members count as defined; a combination of several flags returns
            // false even when each part is defined.
            return value switch
            {
                StalcraftItemBoundState.None => true,
                StalcraftItemBoundState.NoDropOnDeath => true,
                StalcraftItemBoundState.BindOnUse => true,
                StalcraftItemBoundState.BindOnGet => true,
                StalcraftItemBoundState.BindButDropOnDeath => true,
                _ => false
            };
        }

        /// <summary>Parses string to enum.</summary>
        /// <param name="value">String to parse</param>
        /// <param name="ignoreCase">If <see langword="true"/> and <paramref name="value"/> is not a valid value, will ignore case when comparing it over valid values</param>
        /// <param name="result">If parsing is successful, it will contain resulting value</param>
        /// <returns><see langword="true"/> if parsing succeeded.</returns>
        public static bool TryParse([NotNullWhen(true)] string? value, bool ignoreCase, out StalcraftItemBoundState result)
        {
            // A null input yields None and false, which lets the NotNullWhen attribute hold for
            // callers.
            if (value is null)
            {
                result = StalcraftItemBoundState.None;
                return false;
            }
            // Numeric text is accepted as is, without any range check, so "999" parses
            // successfully to a value that IsDefined reports as undefined.
            if (int.TryParse(value, out int intResult))
            {
                result = (StalcraftItemBoundState)intResult;
                return true;
            }

            // The check is greater than zero, not zero or more, so a separator at the very first
            // position skips the split and falls through to the name matching, which then fails.
            if (value.IndexOfAny(_flagsParseSplit) > 0)
            {
                StalcraftItemBoundState flagsResult = StalcraftItemBoundState.None;
                // Each part is parsed recursively and empty pieces are dropped, so "BindOnUse,
                // BindOnGet" combines both values; a single unknown part makes the whole parse
                // fail.
                foreach (string part in value.Split(_flagsParseSplit, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (TryParse(part, ignoreCase, out StalcraftItemBoundState flag))
                        flagsResult |= flag;
                    else
                    {
                        result = StalcraftItemBoundState.None;
                        return false;
                    }
                }
                result = flagsResult;
                return true;
            }

            // Trimming happens only here, after the split path, so a lone name with surrounding
            // spaces still matches.
            value = value.Trim();
            // Names are compared with ordinal rules; ignoreCase relaxes only the letter case, not
            // the culture.
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (value.Equals(nameof(StalcraftItemBoundState.None), comparison))
            {
                result = StalcraftItemBoundState.None;
                return true;
            }

            if (value.Equals(nameof(StalcraftItemBoundState.NoDropOnDeath), comparison))
            {
                result = StalcraftItemBoundState.NoDropOnDeath;
                return true;
            }

            if (value.Equals(nameof(StalcraftItemBoundState.BindOnUse), comparison))
            {
                result = StalcraftItemBoundState.BindOnUse;
                return true;
            }

            if (value.Equals(nameof(StalcraftItemBoundState.BindOnGet), comparison))
            {
                result = StalcraftItemBoundState.BindOnGet;
                return true;
            }

            if (value.Equals(nameof(StalcraftItemBoundState.BindButDropOnDeath), comparison))
            {
                result = StalcraftItemBoundState.BindButDropOnDeath;
                return true;
            }

            // An unmatched name yields None together with false; callers must check the return
            // value rather than the result.
            result = StalcraftItemBoundState.None;
            return false;
        }

        /// <summary>Parses string to enum.</summary>
        /// <param name="value">String to parse</param>
        /// <param name="result">If parsing is successful, it will contain resulting value</param>
        /// <returns><see langword="true"/> if parsing succeeded.</returns>
        public static bool TryParse([NotNullWhen(true)] string? value, out StalcraftItemBoundState result)
            => TryParse(value, false, out result);

        /// <summary>Merges enum values into flags</summary>
        /// <param name="values">Values to merge</param>
        public static StalcraftItemBoundState? BuildEnumFlags(this IEnumerable<StalcraftItemBoundState> values)
        {
            // Null or empty input returns null rather than None, so callers can tell "nothing
            // given" apart from "nothing set".
            if (values is null || !values.Any())
                return null;

            int intResult = 0;
            foreach (StalcraftItemBoundState value in values)
            {
                // Raw values are OR-ed together, so duplicates collapse; for example, BindOnUse
                // given twice equals BindOnUse given once.
                intResult |= (int)value;
            }
            return (StalcraftItemBoundState)intResult;
        }
        
        /// <summary>Retrieves all defined values in enum class</summary>
        public static StalcraftItemBoundState[] GetValues()
        {
            // The order here drives GetSetFlagsValues, which needs ascending numeric order, and
            // this list must be kept in step with the enum members.
            return new[] { StalcraftItemBoundState.None, StalcraftItemBoundState.NoDropOnDeath, StalcraftItemBoundState.BindOnUse, StalcraftItemBoundState.BindOnGet, StalcraftItemBoundState.BindButDropOnDeath };
        }

        /// <summary>Yields values which appear in the flag</summary>
        /// <param name="flags">Flags to get set values from</param>
        public static IEnumerable<StalcraftItemBoundState> GetSetFlagsValues(this StalcraftItemBoundState flags)
        {
            // The flag value climbs through powers of two; a value that is not a power of two is
            // yielded only through the lastFlag branch.
            int flag = 1;
            int lastFlag = int.MinValue;
            foreach (StalcraftItemBoundState value in GetValues())
            {
                int intValue = (int)value;
                while (flag < intValue)
                {
                    // this will run for every non-consequent flags value
                    flag <<= 1;
                }

                int flagEnum = flag;
                // A member is yielded only when it lands on a power of two and is fully contained
                // in the flags; None is zero and never equals the starting flag of 1.
                if (flagEnum == intValue && flags.HasFlagFast(value))
                    yield return value;
                else if (lastFlag == intValue && flags.HasFlagFast(value))
                    yield return value;
            }
        }

        /// <summary>Gets the amount of bits set in this value</summary>
        /// <param name="flags">Value to count bits of</param>
        public static int GetSetFlagsCount(this StalcraftItemBoundState flags)
        {
            int bits = (int)flags;
            int count = 0;
            while (bits != 0)
            {
                // Clearing the lowest set bit on each pass makes the loop run once per set bit;
                // for example, 0b1010 takes two passes and gives a count of 2.
                bits &= bits - 1;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Space and comma both separate flag names, so "A B" and "A,B" parse the same way.
        /// </summary>
        private readonly static char[] _flagsParseSplit = new[] { ' ', ',' };
    }
}
