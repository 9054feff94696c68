/*
 * Describes one Stalcraft item as read from JSON and kept in a cache keyed by its ID. Newtonsoft
 * builds it through the attributed constructor from id, category and name, then fills icon, color
 * and boundState through their init setters. Color and boundState go through dedicated converters
 * and fall back to Default and None when the JSON leaves them out.
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.StalcraftAPI.Serialization;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Items
{
    /// <summary>Contains information about a Stalcraft in-game item.</summary>
    [PrerenderingJsonConverter<StalcraftItemInfo>]
    public sealed class StalcraftItemInfo : ICacheableEntity<string>
    {
        /// <summary>ID of the item.</summary>
        [JsonProperty("id")]
        public string ID { get; }
        /// <summary>Category of the item.</summary>
        [JsonProperty("category")]
        public string Category { get; }
        /// <summary>Name of the item.</summary>
        [JsonProperty("name")]
        public StalcraftClanTranslationInfo Name { get; }
        /// <summary>URL of the item's icon.</summary>
        [JsonProperty("icon")]
        public string? IconURL { get; init; }
        /// <summary>Rank of the item, represented by a color.</summary>
        [JsonProperty("color"), JsonConverter(typeof(StalcraftApiItemRankColorConverter))]
        public StalcraftItemRank RankColor { get; init; } = StalcraftItemRank.Default;
        /// <summary>Bound state of the item.</summary>
        [JsonProperty("boundState"), JsonConverter(typeof(StalcraftApiItemBoundStateConverter))]
        public StalcraftItemBoundState BoundState { get; init; } = StalcraftItemBoundState.None;

        /// <summary>Creates new instance of <see cref="StalcraftItemInfo"/>.</summary>
        /// <param name="id">ID of the item.</param>
        /// <param name="category">Category of the item.</param>
        /// <param name="name">Name of the item.</param>
        [JsonConstructor]
        public StalcraftItemInfo(string id, string category, StalcraftClanTranslationInfo name)
        {
            // Constructor arguments are stored as given; no null or empty check is made on id,
            // category or name.
            this.ID = id;
            this.Category = category;
            this.Name = name;
        }

        /// <summary>
        /// This is an explicit implementation, so the key is reachable only through the
        /// ICacheableEntity interface. Two items with equal IDs yield the same key.
        /// </summary>
        string ICacheableEntity<string>.GetCacheKey() => this.ID;
    }
}
