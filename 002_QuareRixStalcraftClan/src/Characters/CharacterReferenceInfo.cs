using Newtonsoft.Json;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Reperesents a reference to a character.</summary>
    public sealed class CharacterReferenceInfo : ICharacterReference, IIdentifiable
    {
        /// <summary></summary>
        [JsonProperty("id")]
        public Guid ID { get; }
        /// <summary></summary>
        [JsonProperty("name")]
        public string Name { get; }
        /// <summary></summary>
        [JsonProperty("region")]
        public StalcraftRegion Region { get; }

        /// <summary>Creates new instance of <see cref="CharacterReferenceInfo"/>.</summary>
        /// <param name="id"><see cref="ID"/>.</param>
        /// <param name="name"><see cref="Name"/>.</param>
        /// <param name="region"><see cref="Region"/>.</param>
        [JsonConstructor]
        public CharacterReferenceInfo(Guid id, string name, StalcraftRegion region)
        {
            // All three values are fixed at construction; there are no setters.
            this.ID = id;
            this.Name = name;
            this.Region = region;
        }
    }
}
