/*
 * Translates between the in-game faction enum and the lowercase faction strings used in the game
 * API's JSON, in both directions.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI.Serialization
{
	/// <summary>Provides serialization of in-game faction.</summary>
	public sealed class StalcraftApiFactionConverter : JsonConverter
	{
		/// <inheritdoc/>
		public override bool CanConvert(Type objectType)
			=> objectType == typeof(StalcraftFaction);

		/// <inheritdoc/>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JToken token = JToken.Load(reader);
			if (token is null)
				return null;

			// Lowercasing makes the match case-insensitive, so "Duty" and "DUTY" both read as
			// Duty. A JSON null token gives a null string here and ends in the discard arm, as
			// does any unlisted name.
			string value = token.ToObject<string>(serializer)?.ToLowerInvariant();
			return value switch
			{
				"duty" => StalcraftFaction.Duty,
				"freedom" => StalcraftFaction.Freedom,
				"merc" => StalcraftFaction.Mercenaries,
				"covenant" => StalcraftFaction.Covenant,
				"stalker" or "stalkers" => StalcraftFaction.Loners,
				"bandits" or "bandit" => StalcraftFaction.Bandits,
				_ => null
			};
		}

		/// <inheritdoc/>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Loners is written as "stalker" and Bandits as "bandit", both of which ReadJson
			// accepts, so written values read back as the same faction. Any other value, including
			// null, is written as JSON null.
			string faction = value switch
			{
				StalcraftFaction.Duty => "duty",
				StalcraftFaction.Freedom => "freedom",
				StalcraftFaction.Mercenaries => "merc",
				StalcraftFaction.Covenant => "covenant",
				StalcraftFaction.Loners => "stalker",
				StalcraftFaction.Bandits => "bandit",
				_ => null
			};
			if (faction is null)
				writer.WriteNull();
			else
				writer.WriteValue(faction);
		}
	}
}
