using Newtonsoft.Json;
using QuareRix.StalcraftClan.StalcraftAPI;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents a linkable reference to a character, with its faction.</summary>
    public sealed class CharacterLinkInfo : ICharacterReference
    {
        /// <summary></summary>
        [JsonProperty("name")]
        public string Name { get; }
        /// <summary></summary>
        [JsonProperty("region")]
        public StalcraftRegion Region { get; }
        /// <summary></summary>
        [JsonProperty("faction", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public StalcraftFaction Faction { get; }

        /// <summary>Creates new instance of <see cref="CharacterLinkInfo"/>.</summary>
        /// <param name="name"><see cref="Name"/>.</param>
        /// <param name="region"><see cref="Region"/>.</param>
        /// <param name="faction"><see cref="Faction"/>.</param>
        [JsonConstructor]
        public CharacterLinkInfo(string name, StalcraftRegion region, StalcraftFaction faction)
        {
            // Faction defaults when the two-argument constructor is used, and the default is
            // omitted from JSON.
            Name = name;
            Region = region;
            Faction = faction;
        }

        /// <summary>Creates new instance of <see cref="CharacterLinkInfo"/>.</summary>
        /// <param name="name"><see cref="Name"/>.</param>
        /// <param name="region"><see cref="Region"/>.</param>
        public CharacterLinkInfo(string name, StalcraftRegion region) : this(name, region, default) { }
    }
}
