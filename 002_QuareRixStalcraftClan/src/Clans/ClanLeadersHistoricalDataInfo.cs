using System;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;
using QuareRix.Utilities.Time.JsonNet;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Historical data about the leader of the clan.</summary>
    [PrerenderingJsonConverter<ClanLeadersHistoricalDataInfo>]
    public sealed class ClanLeadersHistoricalDataInfo
    {
        /// <summary>Name of the leader.</summary>
        [JsonProperty("leader")]
        public string LeaderName { get; }
        /// <summary>Timestamp of when this leader stopped leading.</summary>
        [JsonProperty("until")]
        public DateTime LastTimestamp { get; }

        private DateTime? _localLastTimestamp;
        /// <summary>Timestamp of when this leader stopped leading (local time).</summary>
        [JsonIgnore]
        public DateTime LocalLastTimestamp
        {
            get
            {
                this._localLastTimestamp ??= LastTimestamp.ToLocalTime();
                return this._localLastTimestamp.Value;
            }
        }

        [JsonConstructor]
        public ClanLeadersHistoricalDataInfo(DateTime until, string leaderName)
        {
            this.LastTimestamp = until;
            this.LeaderName = leaderName;
        }
    }
}
