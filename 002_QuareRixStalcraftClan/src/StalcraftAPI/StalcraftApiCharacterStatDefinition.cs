/*
 * Describes one kind of stat from the Stalcraft API: its id, category, localized name and value
 * type, deserialized by Newtonsoft.Json.
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.StalcraftAPI.Serialization;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	[PrerenderingJsonConverter<StalcraftApiCharacterStatDefinition>]
	public sealed class StalcraftApiCharacterStatDefinition
	{
		[JsonProperty("id")]
		public string ID { get; }

		[JsonProperty("category")]
		public string Category { get; }

		/// <summary>
		/// This is not a constructor parameter, so the serializer sets it after construction
		/// through the init accessor.
		/// </summary>
		[JsonProperty("type")]
		public StalcraftApiStatType ApiType { get; init; }

		[JsonProperty("name")]
		public StalcraftApiTranslation Name { get; }

		[JsonConstructor]
		private StalcraftApiCharacterStatDefinition(string id, string category, StalcraftApiTranslation name)
		{
			this.ID = id;
			this.Category = category;
			this.Name = name;
		}

		/// <summary>
		/// Returns null when the name object is missing.
		/// </summary>
		public string GetName(string language = "en") => this.Name?.GetTranslation(language);
	}
}
