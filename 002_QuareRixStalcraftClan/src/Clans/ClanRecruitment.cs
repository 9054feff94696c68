/*
 * Defines clan recruitment states as a bit-flag enum, plus extension methods that convert them to
 * and from display text, member names and short query names. It follows the same scheme as the
 * ClanActivity extensions: a combined value is written as a space-separated list of single-bit
 * query names or as an integer. It is parsed back by splitting on spaces and commas and OR-ing
 * each part. Unlike None in ClanActivity, the zero value Unknown has its own query name and
 * description. GetSetFlagsValues relies on GetValues listing the single bits in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Bit flags, so a search can accept several recruitment states at once. Unknown is 0 and Any
    /// is 7, the union of the three single bits.
    /// </summary>
    /// <remarks>
    /// Flags, so a search filter can ask for several recruitment states at once.
    /// </remarks>
    [Flags]
    public enum ClanRecruitment
    {
        /// <summary>
        /// Unknown is 0, so OR-ing it into a list adds nothing ("unknown closed" parses to 1).
        /// HasFlagFast reports it contained in every value, and GetSetFlagsValues never yields it.
        /// </summary>
        [DisplayName("Not Specified"), DescriptionText("We have no information whether this clan is currently recruiting. :("), QueryStringValue("unknown")]
        Unknown = 0,
        [DisplayName("Recruitment Closed"), DescriptionText("Recruitment closed."), QueryStringValue("closed")]
        Closed = 1 << 0,
        [DisplayName("Invite Only"), DescriptionText("This clan is invite-only."), QueryStringValue("inviteOnly")]
        InviteOnly = 1 << 1,
        [DisplayName("Actively Recruiting"), DescriptionText("This clan is actively recruiting!"), QueryStringValue("active")]
        Active = 1 << 2,
        /// <summary>
        /// Any is 7. With three set bits, ToQueryStringValue writes it as "closed inviteOnly
        /// active", and GetDescriptionText returns null for it.
        /// </summary>
        Any = Closed | InviteOnly | Active
    }

    public static class ClanRecruitmentExtensions
    {
        /// <summary>
        /// Space and comma separators for written-out lists, shared by both parsers and both array
        /// helpers.
        /// </summary>
        private static char[] _flagsParseSplit = [' ', ','];

        /// <summary>
        /// These match the QueryStringValue attributes above. Query names are compared before
        /// member names, so none may equal another member's name.
        /// </summary>
        private const string _queryName_unknown = "unknown";
        private const string _queryName_closed = "closed";
        private const string _queryName_inviteOnly = "inviteOnly";
        private const string _queryName_active = "active";

        /// <summary>
        /// Named values return their member names; combinations such as 5 fall back to the
        /// runtime's enum ToString.
        /// </summary>
        public static string ToStringFast(this ClanRecruitment value)
        {
            return value switch
            {
                ClanRecruitment.Unknown => nameof(ClanRecruitment.Unknown),
                ClanRecruitment.Closed => nameof(ClanRecruitment.Closed),
                ClanRecruitment.InviteOnly => nameof(ClanRecruitment.InviteOnly),
                ClanRecruitment.Active => nameof(ClanRecruitment.Active),
                ClanRecruitment.Any => nameof(ClanRecruitment.Any),
                _ => value.ToString()
            };
        }

        /// <summary>
        /// Any has no DisplayName attribute and gets "Any"; combinations fall back to ToString.
        /// </summary>
        public static string GetDisplayName(this ClanRecruitment value)
        {
            return value switch
            {
                ClanRecruitment.Unknown => "Not Specified",
                ClanRecruitment.Closed => "Recruitment Closed",
                ClanRecruitment.InviteOnly => "Invite Only",
                ClanRecruitment.Active => "Actively Recruiting",
                ClanRecruitment.Any => "Any",
                _ => value.ToString()
            };
        }

        /// <summary>
        /// Any and all combined values have no description and return null.
        /// </summary>
        public static string GetDescriptionText(this ClanRecruitment value)
        {
            return value switch
            {
                ClanRecruitment.Unknown => "We have no information whether this clan is currently recruiting. :(",
                ClanRecruitment.Closed => "Recruitment closed.",
                ClanRecruitment.InviteOnly => "This clan is invite-only.",
                ClanRecruitment.Active => "This clan is actively recruiting!",
                _ => null
            };
        }

        /// <summary>
        /// Unknown is always contained. For value 5 (Closed | Active), Active (4) gives 5 &amp; 4 =
        /// 4, true, while InviteOnly (2) gives 0, false.
        /// </summary>
        public static bool HasFlagFast(this ClanRecruitment value, ClanRecruitment flag) => flag == ClanRecruitment.Unknown || (value & flag) == flag;
        /// <summary>
        /// True only for the five named values; 3 or 5 return false even though they are valid
        /// combinations.
        /// </summary>
        public static bool IsDefined(this ClanRecruitment value)
        {
            return value switch
            {
                ClanRecruitment.Unknown => true,
                ClanRecruitment.Closed => true,
                ClanRecruitment.InviteOnly => true,
                ClanRecruitment.Active => true,
                ClanRecruitment.Any => true,
                _ => false,
            };
        }

        /// <summary>
        /// ORs the TryParse result of each space- or comma-separated part, and one failing part
        /// fails everything with Unknown. Example: "Closed, Active" gives 1 | 4 = 5.
        /// </summary>
        private static bool TryParseArrayOfFlags(string value, StringSplitOptions options, bool ignoreCase, out ClanRecruitment result)
        {

            string[] parts = value.Split(_flagsParseSplit, options);
            ClanRecruitment flags = 0;
            for (int i = 0; i < parts.Length; ++i)
            {
                if (TryParse(parts[i], ignoreCase, out ClanRecruitment parsedFactor))
                    flags |= parsedFactor;
                else
                {
                    result = default;
                    return false;
                }
            }
            result = flags;
            return true;
        }

        /// <summary>
        /// Tries a whole-string integer, cast with no range check, then a list when a separator
        /// appears after the first character, then a trimmed member name. With ignoreCase false,
        /// query names such as "inviteOnly" fail here because they differ from member names in
        /// case.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out ClanRecruitment result)
        {
            if (value == null)
            {
                result = default;
                return false;
            }

            // resolve numeric values - flags and regular enum values
            if (int.TryParse(value, out int numVal))
            {
                result = (ClanRecruitment)numVal;
                return true;
            }

            // resolve written out flags
            if (value.IndexOfAny(_flagsParseSplit) > 0)
                return TryParseArrayOfFlags(value, StringSplitOptions.RemoveEmptyEntries, ignoreCase, out result);

            // resolve written out single value
            value = value.Trim();
            StringComparison comp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (value.Equals(nameof(ClanRecruitment.Unknown), comp))
            {
                result = ClanRecruitment.Unknown;
                return true;
            }
            if (value.Equals(nameof(ClanRecruitment.Closed), comp))
            {
                result = ClanRecruitment.Closed;
                return true;
            }
            if (value.Equals(nameof(ClanRecruitment.InviteOnly), comp))
            {
                result = ClanRecruitment.InviteOnly;
                return true;
            }
            if (value.Equals(nameof(ClanRecruitment.Active), comp))
            {
                result = ClanRecruitment.Active;
                return true;
            }
            if (value.Equals(nameof(ClanRecruitment.Any), comp))
            {
                result = ClanRecruitment.Any;
                return true;
            }
            // The failure result is Unknown (0), the same value a successful parse of "Unknown"
            // gives, so the return value decides.
            result = default;
            return false;
        }
        /// <summary>
        /// Case-sensitive by default, unlike the short TryParseQueryStringValue overload.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, out ClanRecruitment result) => TryParse(value, false, out result);

        /// <summary>
        /// Returns null for a null or empty sequence, which stays distinct from Unknown. Otherwise
        /// it returns the OR of all elements, so [Closed, Active] gives 5 and [Unknown] gives 0.
        /// The sequence is enumerated twice.
        /// </summary>
        public static ClanRecruitment? BuildEnumFlags(this IEnumerable<ClanRecruitment> values)
        {
            if (values == null || !values.Any())
                return null;

            int flags = 0;
            foreach (ClanRecruitment value in values)
                flags |= (int)value;
            return (ClanRecruitment)flags;
        }

        /// <summary>
        /// Gets all possible values for this type.
        /// </summary>
        /// <returns>All possible values.</returns>
        public static ClanRecruitment[] GetValues()
        {
            // Ascending order, Unknown first and Any last; GetSetFlagsValues walks its probe bit
            // through this order.
            return
            [
                ClanRecruitment.Unknown,
                ClanRecruitment.Closed,
                ClanRecruitment.InviteOnly,
                ClanRecruitment.Active,
                ClanRecruitment.Any
            ];
        }

        /// <summary>
        /// Gets all set flag values.
        /// </summary>
        public static IEnumerable<ClanRecruitment> GetSetFlagsValues(this ClanRecruitment flags)
        {
            // get all values from the enum, and check if they match given flags
            int flag = 1;
            int lastFlag = int.MinValue;
            foreach (ClanRecruitment en in GetValues())
            {
                int currentFlag = (int)en;
                // The probe reaches 1, 2 and 4 for the single bits. For Any it jumps from 4 to 8
                // and never equals 7.
                while (flag < currentFlag)
                    flag <<= 1;
                // Only members equal to the probe and set in flags are yielded, so 5 yields Closed
                // then Active, while Unknown and Any never come out.
                if (flag == currentFlag && HasFlagFast(flags, en))
                    yield return en;
                else if (lastFlag == currentFlag && HasFlagFast(flags, en))
                    yield return en;
            }
        }

        /// <summary>
        /// Clears the lowest set bit each pass: 7 becomes 6, then 4, then 0, giving 3.
        /// </summary>
        public static int GetSetFlagsCount(this ClanRecruitment flags)
        {
            int i = (int)flags;
            int count = 0;
            while (i != 0)
            {
                i &= (i - 1);
                count++;
            }
            return count;
        }

        /// <summary>
        /// Emits the integer when asIntAfter is 0 or below the set-bit count, and null never forces
        /// it. Closed | Active with asIntAfter 1 gives "5", while with null it gives "closed
        /// active". Unknown has no set bits and becomes "unknown" unless asIntAfter is 0.
        /// </summary>
        public static string ToQueryStringValue(this ClanRecruitment value, int? asIntAfter = null)
        {
            // include only currently set flags
            int setFlags = value.GetSetFlagsCount();
            if (asIntAfter == 0 || asIntAfter < setFlags)
                return ((int)value).ToString();
            // Each listed value is a single bit, so the recursive call resolves through the switch
            // below.
            if (setFlags > 1)
                return string.Join(' ', value.GetSetFlagsValues().Select(v => v.ToQueryStringValue()));

            // Reached with zero or one set bit; an undefined single bit such as 8 is written as
            // "8".
            return value switch
            {
                ClanRecruitment.Unknown => _queryName_unknown,
                ClanRecruitment.Closed => _queryName_closed,
                ClanRecruitment.InviteOnly => _queryName_inviteOnly,
                ClanRecruitment.Active => _queryName_active,
                ClanRecruitment.Any => nameof(ClanRecruitment.Any),
                _ => ((int)value).ToString()
            };
        }

        /// <summary>
        /// Query-name counterpart of TryParseArrayOfFlags. Parts may mix query names, member names
        /// and integers; for example, "closed Active" with case ignored gives 5.
        /// </summary>
        private static bool TryParseQueryArrayOfFlags(string value, StringSplitOptions options, bool ignoreCase, out ClanRecruitment result)
        {

            string[] parts = value.Split(_flagsParseSplit, options);
            ClanRecruitment flags = 0;
            for (int i = 0; i < parts.Length; ++i)
            {
                if (TryParseQueryStringValue(parts[i], ignoreCase, out ClanRecruitment parsedFactor))
                    flags |= parsedFactor;
                else
                {
                    result = default;
                    return false;
                }
            }
            result = flags;
            return true;
        }

        /// <summary>
        /// Tries an integer, then a list, then a trimmed single word matched against query names
        /// before member names, so "unknown" and "Unknown" both give 0.
        /// </summary>
        public static bool TryParseQueryStringValue([NotNullWhen(true)] string value, bool ignoreCase, out ClanRecruitment result)
        {
            if (value == null)
            {
                result = default;
                return false;
            }

            // resolve numeric values - flags and regular enum values
            if (int.TryParse(value, out int numVal))
            {
                result = (ClanRecruitment)numVal;
                return true;
            }

            // resolve written out flags
            if (value.IndexOfAny(_flagsParseSplit) > 0)
                return TryParseQueryArrayOfFlags(value, StringSplitOptions.RemoveEmptyEntries, ignoreCase, out result);

            // resolve written out single value
            value = value.Trim();
            StringComparison comp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (value.Equals(_queryName_unknown, comp))
            {
                result = ClanRecruitment.Unknown;
                return true;
            }
            if (value.Equals(_queryName_closed, comp))
            {
                result = ClanRecruitment.Closed;
                return true;
            }
            if (value.Equals(_queryName_inviteOnly, comp))
            {
                result = ClanRecruitment.InviteOnly;
                return true;
            }
            if (value.Equals(_queryName_active, comp))
            {
                result = ClanRecruitment.Active;
                return true;
            }
            // Member-name fallback. It is reached for "Any", which has no query name, and for
            // differently cased names when ignoreCase is false, such as "Closed".
            if (value.Equals(nameof(ClanRecruitment.Unknown), comp))
            {
                result = ClanRecruitment.Unknown;
                return true;
            }
            if (value.Equals(nameof(ClanRecruitment.Closed), comp))
            {
                result = ClanRecruitment.Closed;
                return true;
            }
            if (value.Equals(nameof(ClanRecruitment.InviteOnly), comp))
            {
                result = ClanRecruitment.InviteOnly;
                return true;
            }
            if (value.Equals(nameof(ClanRecruitment.Active), comp))
            {
                result = ClanRecruitment.Active;
                return true;
            }
            if (value.Equals(nameof(ClanRecruitment.Any), comp))
            {
                result = ClanRecruitment.Any;
                return true;
            }
            // No match gives Unknown with false.
            result = default;
            return false;
        }
        /// <summary>
        /// Ignores case by default, unlike the short TryParse overload.
        /// </summary>
        public static bool TryParseQueryStringValue([NotNullWhen(true)] string value, out ClanRecruitment result) => TryParseQueryStringValue(value, true, out result);
    }
}
