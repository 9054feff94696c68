using Newtonsoft.Json;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents detailed character's clan history record.</summary>
    [PrerenderingJsonConverter<CharacterClanHistoryDetailsInfo>]
    public sealed class CharacterClanHistoryDetailsInfo : CharacterClanHistoryRecordInfo
    {
        /// <summary></summary>
        [JsonProperty("clan")]
        public BasicClanInfo Clan { get; init; }

        /// <summary>Creates new instance of <see cref="CharacterClanHistoryDetailsInfo"/>.</summary>
        /// <param name="timestamp"><see cref="CharacterClanHistoryRecordInfo.Timestamp"/>.</param>
        /// <param name="clanID"><see cref="CharacterClanHistoryRecordInfo.ClanID"/>.</param>
        /// <param name="clan"><see cref="Clan"/>.</param>
        [JsonConstructor]
        public CharacterClanHistoryDetailsInfo(DateTime timestamp, Guid? clanID, BasicClanInfo clan)
            : base (timestamp, clanID)
        {
            // Clan may be null even when the base record has a clan ID.
            this.Clan = clan;
        }

        /// <summary>Indicates if <see cref="CharacterClanHistoryRecordInfo.ClanID"/> should be serialized.</summary>
        /// <returns><c>true</c> if <see cref="Clan"/> is <c>null</c>;<br/><c>false</c> otherwise.</returns>
        public bool ShouldSerializeClanID() => this.Clan == null;
        /// <summary>Indicates if <see cref="Clan"/> should be serialized.</summary>
        /// <returns><c>true</c> if <see cref="Clan"/> is not <c>null</c> or there is no clan ID;<br/><c>false</c> otherwise.</returns>
        public bool ShouldSerializeClan() => this.Clan != null || !ClanID.HasValue;
    }
}
