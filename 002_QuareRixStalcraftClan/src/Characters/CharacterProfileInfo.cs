/*
 * Holds a character profile built from JSON: the four identity values come from the constructor,
 * and clan data, histories, achievements and stats are set through init properties.
 * HasFactionHistory is true only when FactionHistory has two or more entries, or has one entry
 * whose faction differs from the current Faction; a single entry matching the current faction
 * counts as no change. GetStat builds an ordinal lookup of Stats on its first call and then reuses
 * it. The same profile gives two cache keys, ID and region plus name, so it can be looked up
 * either way.
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents character's profile.</summary>
    public sealed class CharacterProfileInfo : ICacheableEntity<CharacterCacheKey>, ICacheableEntity<Guid>, IClanMember, IIdentifiable, ICharacterProfile
    {
        /// <summary>
        /// Stays null until GetStat is first called; after that it holds Stats keyed by stat ID,
        /// compared case-sensitively.
        /// </summary>
        private IReadOnlyDictionary<string, StalcraftApiCharacterStat> _mappedStats;

        /// <summary></summary>
        [JsonProperty("id")]
        public Guid ID { get; }
        /// <summary></summary>
        [JsonProperty("name")]
        public string Name { get; }
        /// <summary></summary>
        [JsonProperty("region")]
        public StalcraftRegion Region { get; }
        /// <summary></summary>
        [JsonProperty("faction")]
        public StalcraftFaction Faction { get; }
        /// <summary></summary>
        [JsonProperty("clan", NullValueHandling = NullValueHandling.Ignore)]
        public ClanInfo Clan { get; init; }
        /// <summary></summary>
        [JsonProperty("clanMembership", NullValueHandling = NullValueHandling.Ignore)]
        public ClanMembershipInfo ClanMembership { get; init; }
        /// <summary></summary>
        [JsonProperty("status")]
        public string Description { get; init; }
        /// <summary></summary>
        [JsonProperty("lastLogin")]
        public DateTime LastLoginTimestamp { get; init; }
        /// <summary></summary>
        [JsonProperty("factionHistory", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IEnumerable<CharacterFactionHistoryRecordInfo> FactionHistory { get; init; }
        /// <summary></summary>
        [JsonProperty("hasClanHistory", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool HasClanHistory { get; init; }
        /// <summary></summary>
        [JsonProperty("pastNames", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IEnumerable<string> PastNames { get; init; }
        /// <summary></summary>
        [JsonProperty("displayedAchievements")]
        public IEnumerable<string> DisplayedAchievementIDs { get; init; } = Enumerable.Empty<string>();
        /// <summary></summary>
        [JsonProperty("stats")]
        public IEnumerable<StalcraftApiCharacterStat> Stats { get; init; } = new List<StalcraftApiCharacterStat>();

        /// <summary>Indicates if character ever changed their faction.</summary>
        [JsonIgnore]
        public bool HasFactionHistory => this.FactionHistory != null && this.FactionHistory.Any()
            && !(this.FactionHistory.Count() <= 1 && this.FactionHistory.MaxBy(e => e.Timestamp).Faction == this.Faction);

        /// <summary>
        /// Returns the concrete clan and membership objects as their interface types; these are
        /// ignored so the JSON holds only "clan" and "clanMembership".
        /// </summary>
        [JsonIgnore]
        IClan IClanMember.Clan => this.Clan;
        [JsonIgnore]
        IClanMembership IClanMember.ClanMembership => this.ClanMembership;

        /// <summary>Creates new instance of <see cref="CharacterProfileInfo"/>.</summary>
        /// <param name="id"><see cref="ID"/>.</param>
        /// <param name="name"><see cref="Name"/>.</param>
        /// <param name="region"><see cref="Region"/>.</param>
        /// <param name="faction"><see cref="Faction"/>.</param>
        [JsonConstructor, System.Text.Json.Serialization.JsonConstructor]
        public CharacterProfileInfo(Guid id, string name, StalcraftRegion region, StalcraftFaction faction)
        {
            // Only the identity is set here; Newtonsoft.Json then fills the init properties from
            // the JSON properties that match.
            this.ID = id;
            this.Name = name;
            this.Region = region;
            this.Faction = faction;
        }

        /// <summary>Gets statistic by its ID.</summary>
        /// <param name="statID">Statistic ID.</param>
        /// <returns>Statistic matching <paramref name="statID"/>, or <c>null</c> if not found.</returns>
        public StalcraftApiCharacterStat GetStat(string statID)
        {
            // The dictionary is built once, on the first lookup. If Stats holds two stats with the
            // same ID, ToDictionary throws an ArgumentException.
            if (this._mappedStats == null)
                this._mappedStats = this.Stats.ToDictionary(s => s.ID, StringComparer.Ordinal);
            // If the ID is missing, TryGetValue leaves stat null, so the method returns null
            // rather than throwing; GetStatOrDefault depends on this null to return default.
            this._mappedStats.TryGetValue(statID, out StalcraftApiCharacterStat stat);
            return stat;
        }

        /// <summary>
        /// The ID key lets the profile be found by its identifier alone.
        /// </summary>
        Guid ICacheableEntity<Guid>.GetCacheKey()
            => this.ID;

        /// <summary>
        /// The region-and-name key lets the same profile be found by a character reference without
        /// its ID.
        /// </summary>
        CharacterCacheKey ICacheableEntity<CharacterCacheKey>.GetCacheKey()
            => new CharacterCacheKey(this.Region, this.Name);
    }
}
