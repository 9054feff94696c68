/*
 * Represents one leaderboard row: a character's identity, region, faction and a small set of
 * tracked stats. Json.NET fills it through the [JsonConstructor] constructor. The nested
 * TrackedStats class maps short JSON keys to typed stat values. All properties are init-only, so
 * instances do not change after construction.
 */
using Newtonsoft.Json;
using System;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Characters
{
    [PrerenderingJsonConverter<LeaderboardCharacterInfo>]
    public sealed class LeaderboardCharacterInfo : ICharacterReference
    {
        [JsonProperty("id")]
        public Guid ID { get; init; }
        [JsonProperty("name")]
        public string Name { get; init; }
        [JsonProperty("region")]
        public StalcraftRegion Region { get; init; }
        [JsonProperty("faction")]
        public StalcraftFaction Faction { get; init; }
        [JsonProperty("stats")]
        public TrackedStats LatestStats { get; init; }

        /// <summary>
        /// Json.NET calls this constructor when deserializing, and its parameters line up
        /// one-to-one with the five properties.
        /// </summary>
        [JsonConstructor]
        public LeaderboardCharacterInfo(Guid id, string name, StalcraftRegion region, StalcraftFaction faction, TrackedStats latestStats)
        {
            this.ID = id;
            this.Name = name;
            this.Region = region;
            this.Faction = faction;
            this.LatestStats = latestStats;
        }

        /// <summary>
        /// Each stat uses DefaultValueHandling.Ignore, so zero values are left out when writing
        /// JSON. A key missing on read leaves its property at zero.
        /// </summary>
        public class TrackedStats
        {
            /// <summary>
            /// Uses the same "kil" key that PvpPointsCalculator reads from a character profile.
            /// </summary>
            [JsonProperty("kil", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int Kills { get; init; }
            [JsonProperty("max-kil-ser", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int LongestKillstreak { get; init; }
            [JsonProperty("dea", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int Deaths { get; init; }
            [JsonProperty("suicides", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int Suicides { get; init; }
            /// <summary>
            /// The only floating-point stat here; all the others are integers.
            /// </summary>
            [JsonProperty("dis-on-foo", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public double DistanceTravelledOnFoot { get; init; }
            [JsonProperty("art-col", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int ArtifactsCollected { get; init; }
            [JsonProperty("tpacks-delivered", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int PackagesDelivered { get; init; }
            [JsonProperty("max-mon-amo", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int MaxMoneyCollected { get; init; }
        }
    }
}
