/*
 * Represents a stored character record that can be cached. It combines identity, view counters,
 * faction, clan and name history, storage timestamps, a deleted flag and bans. ID, Name and Region
 * are fixed by the constructor, and most other data is init-only. Explicit interface members
 * expose the typed histories and bans through the wider interface types. The ID also serves as the
 * cache key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Characters
{
    public sealed class StoredCharacterInfo : ICharacterReference, ICacheableEntity<Guid>, IStoredCharacter, ICharacterSettings
    {
        /// <summary>
        /// ID, Name and Region are get-only and filled by the [JsonConstructor] constructor. All
        /// other serialized properties are set by Json.NET through their init accessors.
        /// </summary>
        [JsonProperty("id")]
        public Guid ID { get; }
        [JsonProperty("name")]
        public string Name { get; }
        [JsonProperty("region")]
        public StalcraftRegion Region { get; }
        /// <summary>
        /// Zero view counts and default timestamps are omitted from JSON through
        /// DefaultValueHandling.Ignore.
        /// </summary>
        [JsonProperty("totalViews", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long TotalViews { get; init; }
        [JsonProperty("lastView", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime LastViewTimestamp { get; init; }
        [JsonProperty("factionHistory", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IEnumerable<CharacterFactionHistoryRecordInfo> FactionHistory { get; init; }
        [JsonProperty("clanHistory", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IEnumerable<CharacterClanHistoryRecordInfo> ClanHistory { get; init; }
        [JsonProperty("pastNames", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IEnumerable<CharacterNameHistoryRecordInfo> PastNames { get; init; }
        /// <summary>
        /// These explicit implementations return the same concrete sequences, seen through
        /// IEnumerable covariance as ISimpleHistoricalRecord sequences.
        /// </summary>
        [JsonIgnore]
        IEnumerable<ISimpleHistoricalRecord<StalcraftFaction>> IStoredCharacter.FactionHistory => this.FactionHistory;
        [JsonIgnore]
        IEnumerable<ISimpleHistoricalRecord<Guid?>> IStoredCharacter.ClanHistory => this.ClanHistory;
        [JsonIgnore]
        IEnumerable<ISimpleHistoricalRecord<string>> IStoredCharacter.PastNames => this.PastNames;

        [JsonProperty("storedAt", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime StoredTimestamp { get; init; }
        [JsonProperty("refreshedAt", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime RefreshedTimestamp { get; init; }
        [JsonProperty("deleted", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool IsDeleted { get; init; }

        /// <summary>
        /// The only property with a public setter, so it can be changed after construction, unlike
        /// the init-only data.
        /// </summary>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; set; }

        /// <summary>
        /// Never written to or read from JSON, so it has to be assigned in code and is otherwise
        /// null.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<CharacterBanInfo> Bans { get; init; }
        IEnumerable<ICharacterBan> ICharacterSettings.Bans => this.Bans;

        [JsonConstructor]
        public StoredCharacterInfo(Guid id, string name, StalcraftRegion region)
        {
            this.ID = id;
            this.Name = name;
            this.Region = region;
        }

        /// <summary>
        /// Returns the ID, so two instances with the same ID share one cache entry.
        /// </summary>
        Guid ICacheableEntity<Guid>.GetCacheKey()
            => this.ID;
    }
}
