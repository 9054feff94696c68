/*
 * Maps a character of the signed-in user, reading clan data from the flat "clanInfo" and
 * "clanMember" properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan.StalcraftAPI;

public sealed class StalcraftApiUserCharacter : ICharacterReference, IUserCharacter
{
    /// <summary>
    /// Region is not in the payload, so it stays at its default until SetRegion is called after
    /// deserialization.
    /// </summary>
    [JsonIgnore]
    public StalcraftRegion Region { get; private set; }

    ///<inheritdoc/>
    [JsonProperty("id")]
    public Guid ID { get; init; }
    ///<inheritdoc/>
    [JsonProperty("name")]
    public string Name { get; init; }

    ///<inheritdoc/>
    [JsonProperty("creationTime")]
    [JsonConverter(typeof(IsoDateTimeConverter))]
    public DateTime CreationTime { get; init; }

    /// <inheritdoc/>
    [JsonProperty("clanInfo")]
    public StalcraftApiClan Clan { get; init; }
    /// <summary>
    /// These explicit interface members expose the concrete clan types through IClan and
    /// IClanMembership.
    /// </summary>
    [JsonIgnore] IClan IClanMember.Clan => this.Clan;
    /// <inheritdoc/>
    [JsonProperty("clanMember")]
    public StalcraftApiClanMembership ClanMembership { get; init; }
    [JsonIgnore] IClanMembership IClanMember.ClanMembership => this.ClanMembership;

    /// <summary>
    /// Internal, so outside this assembly instances come only from Json.NET through this attribute.
    /// </summary>
    [JsonConstructor]
    internal StalcraftApiUserCharacter() { }

    public void SetRegion(StalcraftRegion region) => this.Region = region;
}
