using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents a character's clan history record.</summary>
    [PrerenderingJsonConverter<CharacterClanHistoryRecordInfo>]
    public class CharacterClanHistoryRecordInfo : ISimpleHistoricalRecord<Guid?>
    {
        /// <summary>ID of the clan that the character was in.</summary>
        [JsonProperty("clanID")]
        public Guid? ClanID { get; init; }
        /// <summary></summary>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; init; }

        /// <summary>
        /// Exposes the clan ID as the generic historical value without serializing it twice.
        /// </summary>
        [JsonIgnore]
        Guid? ISimpleHistoricalRecord<Guid?>.Value => this.ClanID;

        /// <summary>Creates new instance of <see cref="CharacterClanHistoryRecordInfo"/>.</summary>
        /// <param name="timestamp"><see cref="Timestamp"/>.</param>
        /// <param name="clanID"><see cref="ClanID"/>.</param>
        [JsonConstructor]
        public CharacterClanHistoryRecordInfo(DateTime timestamp, Guid? clanID)
        {
            // A null clan ID marks a period without a clan.
            this.ClanID = clanID;
            this.Timestamp = timestamp;
        }
    }
}
