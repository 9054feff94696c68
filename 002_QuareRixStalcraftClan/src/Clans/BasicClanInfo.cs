/*
 * Holds a clan's core identity (ID, tag, name) plus faction, region and a deleted flag, and is the
 * base that ClanInfo extends. ID, tag and name are set only through the JSON constructor, and the
 * other fields are init-only. The class offers two cache keys, one by ID and one by region and
 * tag. Both are explicit interface implementations, so each is reachable only through the matching
 * ICacheableEntity type.
 */
using System;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;
using QuareRix.Utilities.UniqueIDs;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Basic clan information.</summary>
    [PrerenderingJsonConverter<BasicClanInfo>]
    public class BasicClanInfo : IClan, ILinkableClan, IIdentifiable, ICacheableEntity<Guid>, ICacheableEntity<ClanRegionAndTag>
    {
        /// <summary>Clan unique ID.</summary>
        [JsonProperty("id")]
        public Guid ID { get; }
        /// <summary>Clan tag. Informal, but required.</summary>
        [JsonProperty("tag")]
        public string Tag { get; }
        /// <summary>Clan name.</summary>
        [JsonProperty("name")]
        public string Name { get; }
        /// <summary>Clan faction.</summary>
        [JsonProperty("faction")]
        public StalcraftFaction Faction { get; init; }
        /// <summary>Clan region.</summary>
        [JsonProperty("region")]
        public StalcraftRegion Region { get; init; }
        /// <summary>Whether the clan is deleted.</summary>
        [JsonProperty("deleted", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool IsDeleted { get; init; } = false;

        [JsonConstructor]
        public BasicClanInfo(Guid id, string tag, string name)
        {
            this.ID = id;
            this.Tag = tag;
            this.Name = name;
        }

        Guid ICacheableEntity<Guid>.GetCacheKey()
            => this.ID;

        ClanRegionAndTag ICacheableEntity<ClanRegionAndTag>.GetCacheKey()
        {
            // Tag is declared non-nullable but can still be null when the JSON omits it. A
            // tag-less clan gets the shared Empty key instead of one built by FromClan.
            if (this.Tag == null)
                return ClanRegionAndTag.Empty;
            return ClanRegionAndTag.FromClan(this);
        }
    }
}
