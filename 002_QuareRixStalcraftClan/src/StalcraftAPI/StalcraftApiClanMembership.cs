/*
 * Holds a character's clan membership from the Stalcraft API: character name, rank and ISO-parsed
 * join time. Newtonsoft.Json sets all of them through a private parameterless constructor and init
 * accessors.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	public sealed class StalcraftApiClanMembership : IClanMembership
	{
		[JsonProperty("name")]
		public string CharacterName { get; init; }

		[JsonProperty("rank")]
		public StalcraftClanRank Rank { get; init; }

		[JsonProperty("joinTime")]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime JoinTime { get; init; }

		/// <summary>Creates a new clan membership instance from API data.</summary>
		[JsonConstructor]
		private StalcraftApiClanMembership()
		{ }
	}
}
