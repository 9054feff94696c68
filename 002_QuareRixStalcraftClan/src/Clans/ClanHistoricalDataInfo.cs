using System;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;
using QuareRix.Utilities.Time.JsonNet;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Historical data at a certain point in time for a clan.</summary>
    [PrerenderingJsonConverter<ClanHistoricalDataInfo>]
    public sealed class ClanHistoricalDataInfo
    {
        /// <summary>Timestamp of historical information (UTC).</summary>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; }
        /// <summary>Member count.</summary>
        [JsonProperty("memberCount")]
        public int MemberCount { get; }
        /// <summary>Clan level.</summary>
        [JsonProperty("level")]
        public int Level { get; }
        /// <summary>Clan level points.</summary>
        [JsonProperty("levelPoints")]
        public int LevelPoints { get; }

        /// <summary>Clan level points cap (max level points).</summary>
        [JsonIgnore]
        public int LevelPointsCap => ClanExtensions.GetLevelPointsCap(this.Level);

        /// <summary>Clan level with progress percentage.</summary>
        [JsonIgnore]
        public double LevelWithProgress => (double)this.LevelPoints / this.LevelPointsCap + this.Level;

        /// <summary>
        /// Caches the local-time conversion, which is computed on first read.
        /// </summary>
        private DateTime? _localTimestamp;
        /// <summary>Timestamp of historical information (local).</summary>
        [JsonIgnore]
        public DateTime LocalTimestamp
        {
            get
            {
                // The conversion uses the time zone in effect at first access, and later zone
                // changes are not picked up.
                this._localTimestamp ??= this.Timestamp.ToLocalTime();
                return this._localTimestamp.Value;
            }
        }

        [JsonConstructor]
        public ClanHistoricalDataInfo(DateTime timestamp, int memberCount, int level, int levelPoints)
        {
            // The timestamp is expected to be in UTC, because LocalTimestamp converts from it.
            this.Timestamp = timestamp;
            this.MemberCount = memberCount;
            // LevelWithProgress adds the fraction of the cap for this level. For example, level 2
            // with 1750000 points gives 2.5.
            this.Level = level;
            this.LevelPoints = levelPoints;
        }
    }
}
