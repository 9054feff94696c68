/*
 * Records one completed clan import as a system event tagged with a discriminator string. It
 * stores the import's duration, its counts for each of the four regions, a deleted count and the
 * import's ID.
 */
using System;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Serialization;
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace QuareRix.StalcraftClan.Clans.Auditing
{
    [JsonDiscriminator("SystemEvent:Clans:ClansImported")]
    public sealed class ClansImportedSystemEventInfo : SystemEventInfoBase
    {
        [JsonProperty("duration")]
        public TimeSpan Duration { get; init; }
        [JsonProperty("euCount")]
        public ClanImportResultInfo.ClanImportCountsInfo EuCount { get; init; }
        [JsonProperty("naCount")]
        public ClanImportResultInfo.ClanImportCountsInfo NaCount { get; init; }
        [JsonProperty("seaCount")]
        public ClanImportResultInfo.ClanImportCountsInfo SeaCount { get; init; }
        [JsonProperty("ruCount")]
        public ClanImportResultInfo.ClanImportCountsInfo RuCount { get; init; }
        /// <summary>
        /// Recomputed from the four regional counts on every read and left out of the JSON, so it
        /// always matches them; it depends on the counts type defining addition.
        /// </summary>
        [JsonIgnore]
        public ClanImportResultInfo.ClanImportCountsInfo TotalImportedCount
            => EuCount + NaCount + SeaCount + RuCount;
        [JsonProperty("deletedCount")]
        public int TotalDeletedCount { get; init; }
        [JsonProperty("importID")]
        public Guid ImportID { get; init; }

        /// <summary>
        /// Only id and timestamp pass through the constructor; Newtonsoft fills the other
        /// properties through their init setters.
        /// </summary>
        [JsonConstructor]
        public ClansImportedSystemEventInfo(Guid id, DateTime timestamp)
            : base(id, timestamp) { }
    }
}
