/*
 * Models a clan as returned by the Stalcraft API, filled by Newtonsoft.Json with converters for
 * faction and ISO registration time, and converts it into the application's clan models. The API
 * data carries no region, so callers pass one to ToClanInfo or ToBasicClanInfo, while reading
 * Region through the linkable-clan interface throws instead.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.StalcraftAPI.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	public sealed class StalcraftApiClan : IClan, ILinkableClan, IIdentifiable
	{
		[JsonProperty("id")]
		public Guid ID { get; init; }

		[JsonProperty("name")]
		public string Name { get; init; }

		[JsonProperty("tag")]
		public string Tag { get; init; }

		[JsonProperty("registrationTime")]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime RegistrationTime { get; init; }

		[JsonProperty("level")]
		public int Level { get; init; }

		[JsonProperty("levelPoints")]
		public int LevelPoints { get; init; }

		[JsonProperty("alliance")]
		[JsonConverter(typeof(StalcraftApiFactionConverter))]
		public StalcraftFaction Faction { get; init; }

		[JsonProperty("description")]
		public string Description { get; init; }

		[JsonProperty("memberCount")]
		public int MemberCount { get; init; }

		[JsonProperty("leader")]
		public string Leader { get; init; }

		/// <summary>
		/// Reading Region through ILinkableClan always throws NotSupportedException; use the
		/// conversion methods with an explicit region.
		/// </summary>
		[JsonIgnore]
		StalcraftRegion ILinkableClan.Region => throw new NotSupportedException("Region is not known for a clan retrieved from API.");

		/// <summary>Defines new instance of the clan retrieved from API.</summary>
		[JsonConstructor]
		private StalcraftApiClan()
		{ }

		/// <summary>
		/// Fields the API does not provide get neutral values: the recruitment state becomes
		/// Unknown and the in-game contacts become an empty set.
		/// </summary>
		public ClanInfo ToClanInfo(StalcraftRegion region) => new(this.ID, this.Tag, this.Name)
		{
			Faction = this.Faction,
			Region = region,
			Level = this.Level,
			LevelPoints = this.LevelPoints,
			MemberCount = this.MemberCount,
			RecruitmentState = ClanRecruitment.Unknown,
			CreatedTimestamp = this.RegistrationTime,
			PublicDescription = this.Description,
			InGameContacts = new HashSet<string>(),
			LeaderName = this.Leader
		};
		/// <summary>
		/// Carries only the identity, the faction and the supplied region.
		/// </summary>
		public BasicClanInfo ToBasicClanInfo(StalcraftRegion region) => new(this.ID, this.Tag, this.Name)
		{
			Faction = this.Faction,
			Region = region,
		};
	}
}
