/*
 * Describes an item from the Stalcraft API, keyed by its ID for caching. Rank color and bound
 * state go through custom converters, and they default to Default and None when absent from the
 * JSON.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using QuareRix.StalcraftClan.Items;
using QuareRix.StalcraftClan.StalcraftAPI.Serialization;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	[PrerenderingJsonConverter<StalcraftApiItem>]
	public sealed class StalcraftApiItem : ICacheableEntity<string>
	{
		[JsonProperty("id")]
		public string ID { get; init; }

		[JsonProperty("category")]
		public string Category { get; init; }

		[JsonProperty("name")]
		public StalcraftApiTranslation Name { get; init; }

		[JsonProperty("color")]
		[JsonConverter(typeof(StalcraftApiItemRankColorConverter))]
		public StalcraftItemRank Color { get; init; } = StalcraftItemRank.Default;

		[JsonProperty("boundState")]
		[JsonConverter(typeof(StalcraftApiItemBoundStateConverter))]
		public StalcraftItemBoundState BoundState { get; init; } = StalcraftItemBoundState.None;

		/// <summary>
		/// Builds an item in code; deserialization uses the internal parameterless constructor and
		/// init accessors instead.
		/// </summary>
		public StalcraftApiItem(string id, string category, StalcraftApiTranslation name)
		{
			this.ID = id;
			this.Category = category;
			this.Name = name;
		}

		[JsonConstructor]
		internal StalcraftApiItem()
		{ }

		/// <summary>
		/// Being public, the cache key can be read without casting to the interface.
		/// </summary>
		public string GetCacheKey() => this.ID;
	}
}
