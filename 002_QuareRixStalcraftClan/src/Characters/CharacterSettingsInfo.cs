/*
 * Holds a character's ban settings: identity, the current bans and a resource version. The
 * identity comes from the constructor, while Bans and ResourceVersion are set through init
 * properties, normally during deserialization. The ResourceVersion read here is what
 * AddCharacterBanRequest.ResourceVersion refers to.
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents character settings.</summary>
    public sealed class CharacterSettingsInfo : ICharacterSettings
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
        /// <summary></summary>
        [JsonProperty("bans", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<CharacterBanInfo> Bans { init; get; }
        /// <summary></summary>
        [JsonProperty("resourceVersion")]
        public Guid ResourceVersion { get; init; }

        /// <summary>
        /// Bans stays null when "bans" is missing from the JSON; this interface view returns an
        /// empty sequence instead, so callers can enumerate it without a null check.
        /// </summary>
        IEnumerable<ICharacterBan> ICharacterSettings.Bans => this.Bans ?? Enumerable.Empty<ICharacterBan>();

        /// <summary>Creates new instance of <see cref="CharacterSettingsInfo"/>.</summary>
        /// <param name="id">Character ID.</param>
        /// <param name="region">Character region.</param>
        /// <param name="name">Character name.</param>
        [JsonConstructor]
        public CharacterSettingsInfo(Guid id, StalcraftRegion region, string name)
        {
            // Parameters come in the order id, region, name. Newtonsoft.Json matches them by name,
            // but callers passing them by position must give region before name.
            this.ID = id;
            this.Region = region;
            this.Name = name;
        }
    }
}
