/*
 * Converts ClanSort values to and from two string forms, the member names (ToStringFast, TryParse)
 * and shorter query-string tokens (ToQueryStringValue, TryParseQueryStringValue), and also
 * supplies display labels. Every method repeats the same twelve values in its own switch or if
 * chain, so a new ClanSort value has to be added to each of them and to GetValues. Parsers accept
 * an integer first, then trim and compare names. On failure they return false with CreatedDateDesc
 * as the out value. The query parser accepts both string forms, so output from either writer can
 * be read back by it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Clans
{
    public static class ClanSortExtensions
    {
        /// <summary>
        /// Maps the twelve listed values to their names with a switch; any other value, such as an
        /// integer cast by TryParse, falls back to Enum.ToString.
        /// </summary>
        public static string ToStringFast(this ClanSort value)
        {
            return value switch
            {
                ClanSort.CreatedDateDesc => "CreatedDateDesc",
                ClanSort.CreatedDateAsc => "CreatedDateAsc",
                ClanSort.MembersDesc => "MembersDesc",
                ClanSort.MembersAsc => "MembersAsc",
                ClanSort.LevelDesc => "LevelDesc",
                ClanSort.LevelAsc => "LevelAsc",
                ClanSort.ViewsAsc => "ViewsAsc",
                ClanSort.ViewsDesc => "ViewsDesc",
                ClanSort.ModifiedDateDesc => "ModifiedDateDesc",
                ClanSort.ModifiedDateAsc => "ModifiedDateAsc",
                ClanSort.LastViewAsc => "LastViewAsc",
                ClanSort.LastViewDesc => "LastViewDesc",
                _ => value.ToString()
            };
        }

        /// <summary>
        /// Labels meant for people to read; values outside the switch fall back to Enum.ToString.
        /// </summary>
        public static string GetDisplayName(this ClanSort value)
        {
            return value switch
            {
                ClanSort.CreatedDateDesc => "Newest",
                ClanSort.CreatedDateAsc => "Oldest",
                ClanSort.MembersDesc => "Most Members",
                ClanSort.MembersAsc => "Least Members",
                ClanSort.LevelDesc => "Highest Level",
                ClanSort.LevelAsc => "Lowest Level",
                ClanSort.ViewsAsc => "Least Popular",
                ClanSort.ViewsDesc => "Most Popular",
                ClanSort.ModifiedDateDesc => "Most Recently Edited",
                ClanSort.ModifiedDateAsc => "Least Recently Edited",
                ClanSort.LastViewAsc => "Least Recently Viewed",
                ClanSort.LastViewDesc => "Most Recently Viewed",
                _ => value.ToString()
            };
        }

        /// <summary>
        /// The switch has only a discard arm, so this returns null for every value.
        /// </summary>
        public static string? GetDescriptionText(this ClanSort value)
        {
            return value switch
            {
                _ => null
            };
        }

        /// <summary>
        /// True only for the twelve values listed in this switch. Because the parsers accept any
        /// integer, a parsed value can still make this return false.
        /// </summary>
        public static bool IsDefined(this ClanSort value)
        {
            return value switch
            {
                ClanSort.CreatedDateDesc => true,
                ClanSort.CreatedDateAsc => true,
                ClanSort.MembersDesc => true,
                ClanSort.MembersAsc => true,
                ClanSort.LevelDesc => true,
                ClanSort.LevelAsc => true,
                ClanSort.ViewsAsc => true,
                ClanSort.ViewsDesc => true,
                ClanSort.ModifiedDateDesc => true,
                ClanSort.ModifiedDateAsc => true,
                ClanSort.LastViewAsc => true,
                ClanSort.LastViewDesc => true,
                _ => false
            };
        }

        public static bool TryParse([NotNullWhen(true)] string? value, bool ignoreCase, out ClanSort result)
        {
            // Null is rejected before any trimming or integer check.
            if (value is null)
            {   
                result = ClanSort.CreatedDateDesc;
                return false;
            }

            // Any string that Int32.TryParse accepts, including one with surrounding whitespace or
            // a sign, is cast to ClanSort and reported as success without an IsDefined check.
            if (Int32.TryParse(value, out int intValue))
            {
                result = (ClanSort)intValue;
                return true;
            }

            // Trimming applies only to the name matching below.
            value = value.Trim();
            // The comparison is culture-invariant and is case-sensitive unless ignoreCase is true.
            StringComparison comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;
            if (value.Equals("CreatedDateDesc", comparison))
            {
                result = ClanSort.CreatedDateDesc;
                return true;
            }
            if (value.Equals("CreatedDateAsc", comparison))
            {
                result = ClanSort.CreatedDateAsc;
                return true;
            }
            if (value.Equals("MembersDesc", comparison))
            {
                result = ClanSort.MembersDesc;
                return true;
            }
            if (value.Equals("MembersAsc", comparison))
            {
                result = ClanSort.MembersAsc;
                return true;
            }
            if (value.Equals("LevelDesc", comparison))
            {
                result = ClanSort.LevelDesc;
                return true;
            }
            if (value.Equals("LevelAsc", comparison))
            {
                result = ClanSort.LevelAsc;
                return true;
            }
            if (value.Equals("ViewsAsc", comparison))
            {
                result = ClanSort.ViewsAsc;
                return true;
            }
            if (value.Equals("ViewsDesc", comparison))
            {
                result = ClanSort.ViewsDesc;
                return true;
            }
            if (value.Equals("ModifiedDateDesc", comparison))
            {
                result = ClanSort.ModifiedDateDesc;
                return true;
            }
            if (value.Equals("ModifiedDateAsc", comparison))
            {
                result = ClanSort.ModifiedDateAsc;
                return true;
            }
            if (value.Equals("LastViewAsc", comparison))
            {
                result = ClanSort.LastViewAsc;
                return true;
            }
            if (value.Equals("LastViewDesc", comparison))
            {
                result = ClanSort.LastViewDesc;
                return true;
            }

            // The out value is still set on failure, so callers must check the return value rather
            // than the result.
            result = ClanSort.CreatedDateDesc;
            return false;
        }

        /// <summary>
        /// This overload matches case-sensitively: "membersdesc" fails here but succeeds with
        /// ignoreCase set to true.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string? value, out ClanSort result)
            => TryParse(value, false, out result);

        /// <summary>
        /// A new array is built on each call, so callers may change it without affecting others;
        /// its order follows the switches above.
        /// </summary>
        public static ClanSort[] GetValues() => new ClanSort[]
        {
            ClanSort.CreatedDateDesc,
            ClanSort.CreatedDateAsc,
            ClanSort.MembersDesc,
            ClanSort.MembersAsc,
            ClanSort.LevelDesc,
            ClanSort.LevelAsc,
            ClanSort.ViewsAsc,
            ClanSort.ViewsDesc,
            ClanSort.ModifiedDateDesc,
            ClanSort.ModifiedDateAsc,
            ClanSort.LastViewAsc,
            ClanSort.LastViewDesc,
        };

        /// <summary>Gets the string representing this sort type in query string.</summary>
        public static string ToQueryStringValue(this ClanSort value)
        {
            // Tokens match those in TryParseQueryStringValue exactly, including the all-lowercase
            // "lowestlevel". Unlisted values are written as their integer, which both parsers read
            // back through their Int32 branch.
            return value switch
            {
                ClanSort.CreatedDateDesc => "newest",
                ClanSort.CreatedDateAsc => "oldest",
                ClanSort.MembersDesc => "mostMembers",
                ClanSort.MembersAsc => "leastMembers",
                ClanSort.LevelDesc => "highestLevel",
                ClanSort.LevelAsc => "lowestlevel",
                ClanSort.ViewsAsc => "leastPopular",
                ClanSort.ViewsDesc => "mostPopular",
                ClanSort.ModifiedDateDesc => "editTimeDesc",
                ClanSort.ModifiedDateAsc => "editTimeAsc",
                ClanSort.LastViewAsc => "lastViewAsc",
                ClanSort.LastViewDesc => "lastViewDesc",
                _ => ((int)value).ToString()
            };
        }

        /// <summary>Tries to convert provided string to a <see cref="ClanSort"/> type.</summary>
        /// <remarks>This performs case-insensitive check</remarks>
        public static bool TryParseQueryStringValue([NotNullWhen(true)] string? value, bool ignoreCase, out ClanSort result)
        {
            // Handles null exactly as TryParse does, returning false with CreatedDateDesc.
            if (value is null)
            {
                result = ClanSort.CreatedDateDesc;
                return false;
            }

            // This integer branch is what lets the numeric fallback of ToQueryStringValue
            // round-trip.
            if (Int32.TryParse(value, out int intValue))
            {
                result = (ClanSort)intValue;
                return true;
            }

            value = value.Trim();
            // The two-argument overload passes true here, so query parsing ignores case by
            // default.
            StringComparison comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture;
            // Query tokens are tried first, then member names. With ignoreCase, "NEWEST" and
            // "createddatedesc" both give CreatedDateDesc. Pairs that differ only in case, such as
            // lastViewAsc and LastViewAsc, map to the same value, so their order does not change
            // the result.
            if (value.Equals("newest", comparison))
            {
                result = ClanSort.CreatedDateDesc;
                return true;
            }
            if (value.Equals("oldest", comparison))
            {
                result = ClanSort.CreatedDateAsc;
                return true;
            }
            if (value.Equals("mostMembers", comparison))
            {
                result = ClanSort.MembersDesc;
                return true;
            }
            if (value.Equals("leastMembers", comparison))
            {
                result = ClanSort.MembersAsc;
                return true;
            }
            if (value.Equals("highestLevel", comparison))
            {
                result = ClanSort.LevelDesc;
                return true;
            }
            if (value.Equals("lowestlevel", comparison))
            {
                result = ClanSort.LevelAsc;
                return true;
            }
            if (value.Equals("leastPopular", comparison))
            {
                result = ClanSort.ViewsAsc;
                return true;
            }
            if (value.Equals("mostPopular", comparison))
            {
                result = ClanSort.ViewsDesc;
                return true;
            }
            if (value.Equals("editTimeDesc", comparison))
            {
                result = ClanSort.ModifiedDateDesc;
                return true;
            }
            if (value.Equals("editTimeAsc", comparison))
            {
                result = ClanSort.ModifiedDateAsc;
                return true;
            }
            if (value.Equals("lastViewAsc", comparison))
            {
                result = ClanSort.LastViewAsc;
                return true;
            }
            if (value.Equals("lastViewDesc", comparison))
            {
                result = ClanSort.LastViewDesc;
                return true;
            }

            // This member-name fallback repeats TryParse's chain, so names written by ToStringFast
            // also parse here.
            if (value.Equals("CreatedDateDesc", comparison))
            {
                result = ClanSort.CreatedDateDesc;
                return true;
            }
            if (value.Equals("CreatedDateAsc", comparison))
            {
                result = ClanSort.CreatedDateAsc;
                return true;
            }
            if (value.Equals("MembersDesc", comparison))
            {
                result = ClanSort.MembersDesc;
                return true;
            }
            if (value.Equals("MembersAsc", comparison))
            {
                result = ClanSort.MembersAsc;
                return true;
            }
            if (value.Equals("LevelDesc", comparison))
            {
                result = ClanSort.LevelDesc;
                return true;
            }
            if (value.Equals("LevelAsc", comparison))
            {
                result = ClanSort.LevelAsc;
                return true;
            }
            if (value.Equals("ViewsAsc", comparison))
            {
                result = ClanSort.ViewsAsc;
                return true;
            }
            if (value.Equals("ViewsDesc", comparison))
            {
                result = ClanSort.ViewsDesc;
                return true;
            }
            if (value.Equals("ModifiedDateDesc", comparison))
            {
                result = ClanSort.ModifiedDateDesc;
                return true;
            }
            if (value.Equals("ModifiedDateAsc", comparison))
            {
                result = ClanSort.ModifiedDateAsc;
                return true;
            }
            if (value.Equals("LastViewAsc", comparison))
            {
                result = ClanSort.LastViewAsc;
                return true;
            }
            if (value.Equals("LastViewDesc", comparison))
            {
                result = ClanSort.LastViewDesc;
                return true;
            }
                        
            // As in TryParse, failure still assigns CreatedDateDesc, so only the return value
            // shows whether parsing worked.
            result = ClanSort.CreatedDateDesc;
            return false;
        }

        /// <summary>Tries to convert provided string to a <see cref="ClanSort"/> type.</summary>
        /// <remarks>This performs case-insensitive check</remarks>
        public static bool TryParseQueryStringValue([NotNullWhen(true)] string? value, out ClanSort result)
            => TryParseQueryStringValue(value, true, out result);
    }
}
