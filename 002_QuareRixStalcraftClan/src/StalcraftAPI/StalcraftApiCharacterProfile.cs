/*
 * Holds a character profile deserialized from the Stalcraft API. Newtonsoft.Json fills the
 * init-only properties through the parameterless constructor, using custom converters for faction
 * and ISO timestamps. Nested clan and membership objects are exposed both as their concrete API
 * types and through the clan-member interface. Stats arrive as a sequence and are indexed by ID on
 * the first lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.StalcraftAPI.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	public class StalcraftApiCharacterProfile : IIdentifiable, ICharacterProfile, IClanMember, ICacheableEntity<Guid>
	{
		[JsonProperty("uuid")]
		public Guid ID { get; init; }

		[JsonProperty("username")]
		public string Name { get; init; }

		[JsonProperty("alliance")]
		[JsonConverter(typeof(StalcraftApiFactionConverter))]
		public StalcraftFaction Faction { get; init; }

		[JsonProperty("lastLogin")]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime LastLoginTimestamp { get; init; }

		[JsonProperty("status")]
		public string Description { get; init; }

		[JsonProperty("clanInfo")]
		public StalcraftApiClan Clan { get; init; }

		[JsonProperty("clanMember")]
		public StalcraftApiClanMembership ClanMembership { get; init; }

		[JsonProperty("displayedAchievements")]
		public IEnumerable<string> DisplayedAchievementIDs { get; init; }

		[JsonProperty("stats")]
		public IEnumerable<StalcraftApiCharacterStat> Stats { get; init; }

		/// <summary>
		/// Null until the first GetStat call builds it from Stats; every later lookup reuses it.
		/// </summary>
		private IReadOnlyDictionary<string, StalcraftApiCharacterStat> _mappedStats = null;

		/// <summary>Defines new instance of the profile retrieved from API.</summary>
		[JsonConstructor]
		protected internal StalcraftApiCharacterProfile()
		{ }

		/// <summary>Retrieves stat value, by this character, for stat with specified ID.</summary>
		/// <param name="statID">ID of the stat to retrieve.</param>
		/// <returns>Retrieved stat.</returns>
		public StalcraftApiCharacterStat GetStat(string statID)
		{
			// ToDictionary throws if two stats share an ID. Keys compare ordinally, so IDs that
			// differ only in letter case stay separate entries.
			if (this._mappedStats is null)
				this._mappedStats = this.Stats.ToDictionary(s => s.ID, StringComparer.Ordinal);
			// An unknown ID yields null rather than an exception.
			this._mappedStats.TryGetValue(statID, out StalcraftApiCharacterStat result);
			return result;
		}

		[JsonIgnore]
		IClan IClanMember.Clan => this.Clan;
		[JsonIgnore]
		IClanMembership IClanMember.ClanMembership => this.ClanMembership;

		Guid ICacheableEntity<Guid>.GetCacheKey() => this.ID;
	}
}
