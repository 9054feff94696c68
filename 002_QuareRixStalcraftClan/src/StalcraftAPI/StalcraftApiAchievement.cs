/*
 * Deserializes an achievement record from the Stalcraft API with Newtonsoft.Json through a private
 * constructor, keeping the id, localized title and description, and point value read-only.
 * Localized text is resolved per language when asked for, and the id also serves as the cache key.
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	[PrerenderingJsonConverter<StalcraftApiAchievement>]
	public sealed class StalcraftApiAchievement : ICacheableEntity<string>, ICharacterAchievement
	{
		[JsonProperty("id")]
		public string ID { get; }
		[JsonProperty("title")]
		public StalcraftApiTranslation Title { get; } = null;

		[JsonProperty("description")]
		public StalcraftApiTranslation Description { get; }

		[JsonProperty("points")]
		public int Points { get; }

		[JsonConstructor]
		private StalcraftApiAchievement(string id, StalcraftApiTranslation title, StalcraftApiTranslation description, int points)
		{
			this.ID = id;
			this.Title = title;
			this.Description = description;
			this.Points = points;
		}

		/// <summary>
		/// Returns null instead of throwing when the title object was missing from the JSON.
		/// </summary>
		public string GetTitle(string language = "en") => this.Title?.GetTranslation(language);
		public string GetDescription(string language = "en") => this.Description?.GetTranslation(language);

		string ICacheableEntity<string>.GetCacheKey() => this.ID;
	}
}
