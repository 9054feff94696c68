using System;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Characters;

namespace QuareRix.StalcraftClan.Security
{
    /// <summary>Represents information about a character that belongs to a user.</summary>
    public sealed class UserCharacterInfo : ICharacterReference, IUserCharacter, IClanMember, IIdentifiable
    {
        /// <inheritdoc/>
        [JsonProperty("id")]
        public Guid ID { get; }
        /// <inheritdoc/>
        [JsonProperty("name")]
        public string Name { get; }
        /// <inheritdoc/>
        [JsonProperty("region")]
        public StalcraftRegion Region { get; }
        /// <inheritdoc/>
        [JsonProperty("clan")]
        public BasicClanInfo Clan { get; init; }
        /// <inheritdoc/>
        [JsonProperty("clanMembership")]
        public ClanMembershipInfo ClanMembership { get; init; }

        /// <summary>
        /// Explicit implementation returns the concrete clan info as the interface type.
        /// </summary>
        [JsonIgnore]
        IClan IClanMember.Clan => this.Clan;

        /// <summary>
        /// Same mapping for the membership, kept out of JSON.
        /// </summary>
        [JsonIgnore]
        IClanMembership IClanMember.ClanMembership => this.ClanMembership;

        /// <summary>
        /// Creates new instance of <see cref="UserCharacterInfo"/>.
        /// </summary>
        /// <param name="id"><inheritdoc cref="ID" path="/summary"/></param>
        /// <param name="name"><inheritdoc cref="Name" path="/summary"/></param>
        /// <param name="region"><inheritdoc cref="Region" path="/summary"/></param>
        public UserCharacterInfo(Guid id, string name, StalcraftRegion region)
        {
            // Only ID, Name and Region are set here. Clan and ClanMembership are init-only and
            // stay null unless an initializer supplies them.
            this.ID = id;
            this.Name = name;
            this.Region = region;
        }
    }
}
