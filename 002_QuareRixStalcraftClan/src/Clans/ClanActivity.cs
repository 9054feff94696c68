/*
 * Defines clan activities as a bit-flag enum, plus a static extension class that converts them to
 * and from text through hand-written switches and comparison chains. There are two text forms:
 * member names, used by ToStringFast and TryParse, and short query names, used by
 * ToQueryStringValue and TryParseQueryStringValue, whose parser also accepts member names. A
 * combined value is written either as a space-separated list of single-bit query names or as a
 * plain integer. It is parsed back by splitting on spaces and commas and OR-ing each part.
 * GetSetFlagsValues depends on GetValues listing the single bits in ascending order, and
 * ToQueryStringValue builds on both GetSetFlagsValues and GetSetFlagsCount.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Each activity is one bit, so a clan can combine several. A new member needs the next unused
    /// bit, must be added to All, and needs a stable query-string value.
    /// </summary>
    /// <remarks>
    /// Bit flags, so a clan can list several activities at once. Each member but None and All must
    /// hold exactly one distinct bit, or the query encoding and the set-flag listing fall apart.
    /// </remarks>
    [Flags]
    public enum ClanActivity
    {
        /// <summary>
        /// None is 0, so HasFlagFast reports it as contained in every value and GetSetFlagsValues
        /// never yields it. It has no query name, so ToQueryStringValue writes its member name
        /// "None".
        /// </summary>
        [NoQueryStringValue] None = 0,
        /// <summary>
        /// The query strings on these attributes match the _queryName_ constants below character
        /// for character, and the switches and parsers read the constants, so renaming one without
        /// the other makes them disagree.
        /// </summary>
        [QueryStringValue("clanWars"), DisplayName("Clan Wars")] ClanWars = 1 << 0,
        [QueryStringValue("openWorldPvP"), DisplayName("Open World PvP")] OpenWorldPvP = 1 << 1,
        [QueryStringValue("backwater"), DisplayName("Backwater")] Backwater = 1 << 2,
        [QueryStringValue("sessionBattles"), DisplayName("Session Battles")] SessionBattles = 1 << 3,
        [QueryStringValue("farmingPvE"), DisplayName("PvE Farming")] Farming = 1 << 4,
        [QueryStringValue("artifacts"), DisplayName("Artifact Hunting")] ArtifactHunting = 1 << 5,
        [QueryStringValue("campingPvP"), DisplayName("PvP Camping")] Camping = 1 << 6,
        [QueryStringValue("communityEvents"), DisplayName("Community Competitions")] CommunityCompetitions = 1 << 7,
        [QueryStringValue("newPlayerHelp"), DisplayName("New Player Help")] NewPlayerHelp = 1 << 8,
        /// <summary>
        /// All is 511, bits 0 through 8 (1 + 2 + ... + 256). Because it has nine set bits,
        /// ToQueryStringValue with no asIntAfter writes it as nine space-separated query names.
        /// </summary>
        [NoQueryStringValue] All = ClanWars | OpenWorldPvP | Farming | ArtifactHunting | Backwater | SessionBattles | Camping | CommunityCompetitions | NewPlayerHelp
    }

    public static class ClanActivityExtensions
    {
        /// <summary>
        /// Separators for written-out flag lists; both space and comma count, so "clanWars
        /// farmingPvE" and "ClanWars,Farming" split alike. Shared by TryParse,
        /// TryParseQueryStringValue and both array helpers.
        /// </summary>
        private static char[] _flagsParseSplit = [' ', ','];

        /// <summary>
        /// Query names are compared before member names in TryParseQueryStringValue and the first
        /// match returns. So each must differ from the others and from every other member's name.
        /// </summary>
        private const string _queryName_clanWars = "clanWars";
        private const string _queryName_openWorldPvP = "openWorldPvP";
        private const string _queryName_backwater = "backwater";
        private const string _queryName_sessionBattles = "sessionBattles";
        private const string _queryName_farmingPvE = "farmingPvE";
        private const string _queryName_artifacts = "artifacts";
        private const string _queryName_campingPvP = "campingPvP";
        private const string _queryName_communityEvents = "communityEvents";
        private const string _queryName_newPlayerHelp = "newPlayerHelp";

        /// <summary>
        /// Returns the member name only for the named values. A combination such as ClanWars |
        /// Backwater (5) falls through to the runtime's enum ToString.
        /// </summary>
        public static string ToStringFast(this ClanActivity value)
        {
            return value switch
            {
                ClanActivity.None => nameof(ClanActivity.None),
                ClanActivity.ClanWars => nameof(ClanActivity.ClanWars),
                ClanActivity.OpenWorldPvP => nameof(ClanActivity.OpenWorldPvP),
                ClanActivity.Backwater => nameof(ClanActivity.Backwater),
                ClanActivity.SessionBattles => nameof(ClanActivity.SessionBattles),
                ClanActivity.Farming => nameof(ClanActivity.Farming),
                ClanActivity.ArtifactHunting => nameof(ClanActivity.ArtifactHunting),
                ClanActivity.Camping => nameof(ClanActivity.Camping),
                ClanActivity.CommunityCompetitions => nameof(ClanActivity.CommunityCompetitions),
                ClanActivity.NewPlayerHelp => nameof(ClanActivity.NewPlayerHelp),
                ClanActivity.All => nameof(ClanActivity.All),
                _ => value.ToString()
            };
        }

        /// <summary>
        /// None and All carry no DisplayName attribute and get their member names; combined or
        /// unnamed values fall back to ToString.
        /// </summary>
        public static string GetDisplayName(this ClanActivity value)
        {
            return value switch
            {
                ClanActivity.None => "None",
                ClanActivity.ClanWars => "Clan Wars",
                ClanActivity.OpenWorldPvP => "Open World PvP",
                ClanActivity.Backwater => "Backwater",
                ClanActivity.SessionBattles => "Session Battles",
                ClanActivity.Farming => "PvE Farming",
                ClanActivity.ArtifactHunting => "Artifact Hunting",
                ClanActivity.Camping => "PvP Camping",
                ClanActivity.CommunityCompetitions => "Community Competitions",
                ClanActivity.NewPlayerHelp => "New Player Help",
                ClanActivity.All => "All",
                _ => value.ToString()
            };
        }

        /// <summary>
        /// Always null; no activity carries description text.
        /// </summary>
        public static string GetDescriptionText(this ClanActivity value) => null;

        /// <summary>
        /// Passing None returns true for any value. Otherwise every bit of flag must be set: for
        /// value 5 (ClanWars | Backwater), flag Backwater (4) gives 5 &amp; 4 = 4, true, while flag
        /// All needs all nine bits.
        /// </summary>
        public static bool HasFlagFast(this ClanActivity value, ClanActivity flag) => flag == ClanActivity.None || (value & flag) == flag;
        /// <summary>
        /// True only for the eleven named values. A combination such as 5 is a usable flag value
        /// but returns false here.
        /// </summary>
        public static bool IsDefined(this ClanActivity value)
        {
            return value switch
            {
                ClanActivity.None => true,
                ClanActivity.ClanWars => true,
                ClanActivity.OpenWorldPvP => true,
                ClanActivity.Backwater => true,
                ClanActivity.SessionBattles => true,
                ClanActivity.Farming => true,
                ClanActivity.ArtifactHunting => true,
                ClanActivity.Camping => true,
                ClanActivity.CommunityCompetitions => true,
                ClanActivity.NewPlayerHelp => true,
                ClanActivity.All => true,
                _ => false,
            };
        }

        /// <summary>
        /// ORs the TryParse result of each part, so parts may be member names or integers. One bad
        /// part fails the whole input. Example: "ClanWars, Farming" with RemoveEmptyEntries gives
        /// two parts, 1 | 16 = 17.
        /// </summary>
        private static bool TryParseArrayOfFlags(string value, StringSplitOptions options, bool ignoreCase, out ClanActivity result)
        {

            string[] parts = value.Split(_flagsParseSplit, options);
            ClanActivity activityFlags = ClanActivity.None;
            for (int i = 0; i < parts.Length; ++i)
            {
                if (TryParse(parts[i], ignoreCase, out ClanActivity parsedFactor))
                    activityFlags |= parsedFactor;
                else
                {
                    result = ClanActivity.None;
                    // Bits gathered before the bad part are dropped; a partial result is never
                    // returned.
                    return false;
                }
            }
            result = activityFlags;
            return true;
        }

        /// <summary>
        /// Tries, in order, a whole-string integer, a separated list, then a single trimmed member
        /// name. Query names such as "farmingPvE" are not accepted here; TryParseQueryStringValue
        /// handles those.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, bool ignoreCase, out ClanActivity result)
        {
            if (value == null)
            {
                result = ClanActivity.None;
                return false;
            }

            // resolve numeric values - flags and regular enum values
            if (int.TryParse(value, out int numVal))
            {
                // Any integer is cast as is, with no check against the defined bits, so "1024" or
                // "-1" succeed.
                result = (ClanActivity)numVal;
                return true;
            }

            // resolve written out flags
            if (value.IndexOfAny(_flagsParseSplit) > 0)
                return TryParseArrayOfFlags(value, StringSplitOptions.RemoveEmptyEntries, ignoreCase, out result);

            // resolve written out single value
            value = value.Trim();
            // Reached only when no separator follows the first character. The text was trimmed, so
            // " Camping " matches Camping; with ignoreCase false, "camping" does not.
            StringComparison comp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (value.Equals(nameof(ClanActivity.None), comp))
            {
                result = ClanActivity.None;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.ClanWars), comp))
            {
                result = ClanActivity.ClanWars;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.OpenWorldPvP), comp))
            {
                result = ClanActivity.OpenWorldPvP;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.Backwater), comp))
            {
                result = ClanActivity.Backwater;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.SessionBattles), comp))
            {
                result = ClanActivity.SessionBattles;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.Farming), comp))
            {
                result = ClanActivity.Farming;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.ArtifactHunting), comp))
            {
                result = ClanActivity.ArtifactHunting;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.Camping), comp))
            {
                result = ClanActivity.Camping;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.CommunityCompetitions), comp))
            {
                result = ClanActivity.CommunityCompetitions;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.NewPlayerHelp), comp))
            {
                result = ClanActivity.NewPlayerHelp;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.All), comp))
            {
                result = ClanActivity.All;
                return true;
            }
            // The failure result is None, the same value a successful parse of "None" gives, so
            // callers must check the return value.
            result = ClanActivity.None;
            return false;
        }
        /// <summary>
        /// Case-sensitive by default, unlike the short overload of TryParseQueryStringValue, which
        /// ignores case.
        /// </summary>
        public static bool TryParse([NotNullWhen(true)] string value, out ClanActivity result) => TryParse(value, false, out result);

        /// <summary>
        /// Returns null, not None, for a null or empty sequence, so "no selection" stays distinct
        /// from an explicit None. Otherwise it ORs every element: [ClanWars, Farming] gives 1 | 16
        /// = 17, and duplicates change nothing. The sequence is enumerated twice, once by Any and
        /// once by the loop.
        /// </summary>
        public static ClanActivity? BuildEnumFlags(this IEnumerable<ClanActivity> values)
        {
            if (values == null || !values.Any())
                return null;

            int flags = 0;
            foreach (ClanActivity value in values)
                flags |= (int)value;
            return (ClanActivity)flags;
        }

        /// <summary>
        /// Gets all possible values for this type.
        /// </summary>
        /// <returns>All possible values.</returns>
        public static ClanActivity[] GetValues()
        {
            // Builds a new array on each call, ordered None, then single bits ascending, then All.
            // GetSetFlagsValues relies on this order to walk its probe bit upward.
            return
            [
                ClanActivity.None,
                ClanActivity.ClanWars,
                ClanActivity.OpenWorldPvP,
                ClanActivity.Backwater,
                ClanActivity.SessionBattles,
                ClanActivity.Farming,
                ClanActivity.ArtifactHunting,
                ClanActivity.Camping,
                ClanActivity.CommunityCompetitions,
                ClanActivity.NewPlayerHelp,
                ClanActivity.All
            ];
        }

        /// <summary>
        /// Gets all set flag values.
        /// </summary>
        public static IEnumerable<ClanActivity> GetSetFlagsValues(this ClanActivity flags)
        {
            // get all values from the enum, and check if they match given flags
            int flag = 1;
            int lastFlag = int.MinValue;
            foreach (ClanActivity en in GetValues())
            {
                int currentFlag = (int)en;
                // Raises the probe to the next power of two at or above the current member. For
                // All it jumps from 256 to 512.
                while (flag < currentFlag)
                    flag <<= 1;
                // A member is yielded only when the probe equals it, meaning it is a single bit,
                // and that bit is set in flags. None and All never equal the probe, so flags 5
                // yields ClanWars then Backwater and nothing else; bits outside the members are
                // never yielded.
                if (flag == currentFlag && HasFlagFast(flags, en))
                    yield return en;
                else if (lastFlag == currentFlag && HasFlagFast(flags, en))
                    yield return en;
            }
        }

        /// <summary>
        /// Counts set bits by clearing the lowest one each pass: 5 (101) becomes 100, then 0,
        /// giving 2. Bits outside the defined members are counted too.
        /// </summary>
        public static int GetSetFlagsCount(this ClanActivity flags)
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
        /// Emits the integer when asIntAfter is 0 or smaller than the set-bit count. With null,
        /// both comparisons are false, so names are always used. Otherwise several bits become
        /// space-separated query names, and one bit or none goes through the switch.
        /// </summary>
        public static string ToQueryStringValue(this ClanActivity value, int? asIntAfter = null)
        {
            // include only currently set flags
            int setFlags = value.GetSetFlagsCount();
            // Example: ClanWars | Backwater | Farming (21, three bits) with asIntAfter 2 gives
            // "21", while with null it gives "clanWars backwater farmingPvE". asIntAfter 0 always
            // gives the integer, "0" for None.
            if (asIntAfter == 0 || asIntAfter < setFlags)
                return ((int)value).ToString();
            // Each v is a single bit, so the recursive call sees one set bit and resolves through
            // the switch. The joined output parses back with TryParseQueryStringValue, which
            // splits on the space.
            if (setFlags > 1)
                return string.Join(' ', value.GetSetFlagsValues().Select(v => v.ToQueryStringValue()));
            // Only zero or one set bit reach here. An undefined single bit such as 512 is written
            // as its number.
            return value switch
            {
                ClanActivity.None => nameof(ClanActivity.None),
                ClanActivity.ClanWars => _queryName_clanWars,
                ClanActivity.OpenWorldPvP => _queryName_openWorldPvP,
                ClanActivity.Backwater => _queryName_backwater,
                ClanActivity.SessionBattles => _queryName_sessionBattles,
                ClanActivity.Farming => _queryName_farmingPvE,
                ClanActivity.ArtifactHunting => _queryName_artifacts,
                ClanActivity.Camping => _queryName_campingPvP,
                ClanActivity.CommunityCompetitions => _queryName_communityEvents,
                ClanActivity.NewPlayerHelp => _queryName_newPlayerHelp,
                ClanActivity.All => nameof(ClanActivity.All),
                _ => ((int)value).ToString()
            };
        }

        /// <summary>
        /// Same as TryParseArrayOfFlags, but each part goes through TryParseQueryStringValue, so
        /// query names, member names and integers can be mixed: "clanWars Backwater 16" gives 1 | 4
        /// | 16 = 21.
        /// </summary>
        private static bool TryParseQueryArrayOfFlags(string value, StringSplitOptions options, bool ignoreCase, out ClanActivity result)
        {

            string[] parts = value.Split(_flagsParseSplit, options);
            ClanActivity activityFlags = ClanActivity.None;
            for (int i = 0; i < parts.Length; ++i)
            {
                if (TryParseQueryStringValue(parts[i], ignoreCase, out ClanActivity parsedFactor))
                    activityFlags |= parsedFactor;
                else
                {
                    result = ClanActivity.None;
                    return false;
                }
            }
            result = activityFlags;
            return true;
        }

        /// <summary>
        /// Follows the same order of attempts as TryParse, but a single word is matched first
        /// against query names, then against member names. So both "farmingPvE" and "Farming" give
        /// Farming, while None and All are accepted only by member name.
        /// </summary>
        public static bool TryParseQueryStringValue([NotNullWhen(true)] string value, bool ignoreCase, out ClanActivity result)
        {
            if (value == null)
            {
                result = ClanActivity.None;
                return false;
            }

            // resolve numeric values - flags and regular enum values
            if (int.TryParse(value, out int numVal))
            {
                result = (ClanActivity)numVal;
                return true;
            }

            // resolve written out flags
            if (value.IndexOfAny(_flagsParseSplit) > 0)
                return TryParseQueryArrayOfFlags(value, StringSplitOptions.RemoveEmptyEntries, ignoreCase, out result);

            // resolve written out single value
            value = value.Trim();
            StringComparison comp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (value.Equals(_queryName_clanWars, comp))
            {
                result = ClanActivity.ClanWars;
                return true;
            }
            if (value.Equals(_queryName_openWorldPvP, comp))
            {
                result = ClanActivity.OpenWorldPvP;
                return true;
            }
            if (value.Equals(_queryName_backwater, comp))
            {
                result = ClanActivity.Backwater;
                return true;
            }
            if (value.Equals(_queryName_sessionBattles, comp))
            {
                result = ClanActivity.SessionBattles;
                return true;
            }
            if (value.Equals(_queryName_farmingPvE, comp))
            {
                result = ClanActivity.Farming;
                return true;
            }
            if (value.Equals(_queryName_artifacts, comp))
            {
                result = ClanActivity.ArtifactHunting;
                return true;
            }
            if (value.Equals(_queryName_campingPvP, comp))
            {
                result = ClanActivity.Camping;
                return true;
            }
            if (value.Equals(_queryName_communityEvents, comp))
            {
                result = ClanActivity.CommunityCompetitions;
                return true;
            }
            if (value.Equals(_queryName_newPlayerHelp, comp))
            {
                result = ClanActivity.NewPlayerHelp;
                return true;
            }

            // Member-name fallback. With ignoreCase true, "clanwars" has already matched the query
            // name above.
            if (value.Equals(nameof(ClanActivity.None), comp))
            {
                result = ClanActivity.None;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.ClanWars), comp))
            {
                result = ClanActivity.ClanWars;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.OpenWorldPvP), comp))
            {
                result = ClanActivity.OpenWorldPvP;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.Backwater), comp))
            {
                result = ClanActivity.Backwater;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.SessionBattles), comp))
            {
                result = ClanActivity.SessionBattles;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.Farming), comp))
            {
                result = ClanActivity.Farming;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.ArtifactHunting), comp))
            {
                result = ClanActivity.ArtifactHunting;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.Camping), comp))
            {
                result = ClanActivity.Camping;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.CommunityCompetitions), comp))
            {
                result = ClanActivity.CommunityCompetitions;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.NewPlayerHelp), comp))
            {
                result = ClanActivity.NewPlayerHelp;
                return true;
            }
            if (value.Equals(nameof(ClanActivity.All), comp))
            {
                result = ClanActivity.All;
                return true;
            }
            // No match gives None with false.
            result = ClanActivity.None;
            return false;
        }
        /// <summary>
        /// Ignores case by default, so "CLANWARS" parses; the short TryParse overload does not
        /// ignore case.
        /// </summary>
        public static bool TryParseQueryStringValue([NotNullWhen(true)] string value, out ClanActivity result) => TryParseQueryStringValue(value, true, out result);
    }
}
