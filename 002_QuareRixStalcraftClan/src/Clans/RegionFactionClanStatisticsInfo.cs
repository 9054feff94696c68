using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Basic clan statistics for a single region and faction
    /// </summary>
    public sealed class RegionFactionClanStatisticsInfo
    {
        /// <summary>
        /// Caches the local conversion; Timestamp is init-only, so the cached value cannot go stale
        /// after construction.
        /// </summary>
        private DateTime? _localTimestamp;

        /// <summary>
        /// Region that the statistics apply to
        /// </summary>
        [JsonProperty("region")]
        public StalcraftRegion Region { get; }
        /// <summary>
        /// Faction that the statistics apply to
        /// </summary>
        [JsonProperty("faction")]
        public StalcraftFaction Faction { get; }
        /// <summary>
        /// Number of clans for region and faction
        /// </summary>
        [JsonProperty("clanCount")]
        public int ClanCount { get; init; }
        /// <summary>
        /// Number of players in clans for region and faction
        /// </summary>
        [JsonProperty("memberCount")]
        public int MemberCount { get; init; }
        /// <summary>
        /// Average clan level
        /// </summary>
        [JsonProperty("averageLevel")]
        public double AverageLevel { get; init; }
        /// <summary>
        /// Average number of players in a single clan
        /// </summary>
        [JsonProperty("averageMemberCount")]
        public double AverageMemberCount { get; init; }
        /// <summary>
        /// Largest amount of players in a single clan
        /// </summary>
        [JsonProperty("maxMemberCount")]
        public int MaxMemberCount { get; init; }
        /// <summary>
        /// Smallest amount of players in a single clan
        /// </summary>
        [JsonProperty("minMemberCount")]
        public int MinMemberCount { get; init; }
        /// <summary>
        /// Mapping of number of clans per level
        /// </summary>
        [JsonProperty("clansPerLevel")]
        public IReadOnlyDictionary<int, int> ClansPerLevel { get; init; }
        /// <summary>
        /// Timestamp of the snapshot the statistics are from
        /// </summary>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; init; }
        /// <summary>
        /// Timestamp of statistics in local timezone
        /// </summary>
        [JsonIgnore]
        public DateTime LocalTimestamp => (_localTimestamp ??= Timestamp.ToLocalTime());

        /// <summary>
        /// Creates a new instance of <see cref="RegionFactionClanStatisticsInfo"/>
        /// </summary>
        /// <param name="region">Region that the statistics apply to</param>
        /// <param name="faction">Faction that the statistics apply to</param>
        [JsonConstructor, System.Text.Json.Serialization.JsonConstructor]
        public RegionFactionClanStatisticsInfo(StalcraftRegion region, StalcraftFaction faction)
        {
            this.Region = region;
            this.Faction = faction;
        }

        /// <summary>
        /// Returns number of clans for a level
        /// </summary>
        /// <param name="level">Level to get number of clans for</param>
        public int GetClansForLevel(int level)
        {
            // A level with no entry counts as 0 clans; ClansPerLevel must not be null, or this
            // call throws.
            if (ClansPerLevel.TryGetValue(level, out int count))
                return count;
            return 0;
        }

        /// <summary>
        /// Merges statistics from multiple regions and factions into a single instance
        /// </summary>
        /// <param name="stats">Statistics to be merged</param>
        /// <returns>Merged statistics</returns>
        public static RegionFactionClanStatisticsInfo MergeStats(IEnumerable<RegionFactionClanStatisticsInfo> stats)
        {
            // Starting from 0 and OR-ing gives the union of flags, so merging entries for two
            // regions yields both region bits.
            StalcraftRegion regions = 0;
            StalcraftFaction factions = 0;
            // stats is enumerated once here and again by every aggregate below, so a lazy source
            // runs its query many times.
            foreach (RegionFactionClanStatisticsInfo stat in stats)
            {
                regions |= stat.Region;
                factions |= stat.Faction;
            }

            int clanCount = stats.Sum(s => s.ClanCount);
            // Average, Max and Min throw on an empty sequence, so at least one stat is required.
            return new RegionFactionClanStatisticsInfo(regions, factions)
            {
                AverageLevel = clanCount == 0 ? stats.Average(s => s.AverageLevel) : stats.Sum(s => s.AverageLevel * s.ClanCount) / clanCount,
                AverageMemberCount = clanCount == 0 ? stats.Average(s => s.AverageMemberCount) : stats.Sum(s => s.AverageMemberCount * s.ClanCount) / clanCount,
                ClanCount = clanCount,
                ClansPerLevel = stats.SelectMany(s => s.ClansPerLevel.Keys).Distinct().ToDictionary(l => l, l => stats.Sum(e => e.GetClansForLevel(l))),
                MaxMemberCount = stats.Max(s => s.MaxMemberCount),
                MinMemberCount = stats.Min(s => s.MinMemberCount),
                MemberCount = stats.Sum(s => s.MemberCount),
                Timestamp = stats.Max(s => s.Timestamp)
            };
        }
    }
}
