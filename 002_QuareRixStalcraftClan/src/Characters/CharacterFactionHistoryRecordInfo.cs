/*
 * Records one faction a character had, with its timestamp, and exposes it generically through
 * ISimpleHistoricalRecord so that Value maps to Faction. Newtonsoft.Json can build it through the
 * single public constructor by matching "timestamp" and "faction".
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents character's faction history record.</summary>
    public sealed class CharacterFactionHistoryRecordInfo : ISimpleHistoricalRecord<StalcraftFaction>
    {
        /// <summary></summary>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; init; }
        /// <summary></summary>
        [JsonProperty("faction")]
        public StalcraftFaction Faction { get; init; }

        /// <summary>
        /// Ignored so that the faction appears in JSON only once, under "faction".
        /// </summary>
        [JsonIgnore]
        StalcraftFaction ISimpleHistoricalRecord<StalcraftFaction>.Value => this.Faction;

        /// <summary>Creates new instance of <see cref="CharacterFactionHistoryRecordInfo"/>.</summary>
        /// <param name="timestamp"><see cref="Timestamp"/>.</param>
        /// <param name="faction"><see cref="Faction"/>.</param>
        public CharacterFactionHistoryRecordInfo(DateTime timestamp, StalcraftFaction faction)
        {
            this.Timestamp = timestamp;
            this.Faction = faction;
        }
    }
}
