/*
 * Converts the item rank enum to and from the API's upper-case rank strings, including the
 * separate quest-item value, and logs unknown strings instead of throwing.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using QuareRix.StalcraftClan.Utilities.Serialization;
using QuareRix.StalcraftClan.Items;

namespace QuareRix.StalcraftClan.StalcraftAPI.Serialization
{
	/// <summary>Provides serialization for <see cref="StalcraftItemRank"/>.</summary>
	public sealed class StalcraftApiItemRankColorConverter : JsonConverter
	{
		/// <inheritdoc/>
		public override bool CanConvert(Type objectType)
			=> objectType == typeof(StalcraftItemRank) || objectType == typeof(StalcraftItemRank?);

		/// <inheritdoc/>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// A null reader value means a JSON null token, so the result is null rather than
			// Default.
			if (reader.Value is null)
				return null;

			// Matching is case-sensitive: "rank_master" does not match, so it returns the enum
			// default after a warning.
			return reader.Value.ToString() switch
			{
				"DEFAULT" => StalcraftItemRank.Default,
				"RANK_NEWBIE" => StalcraftItemRank.Newbie,
				"RANK_STALKER" => StalcraftItemRank.Stalker,
				"RANK_VETERAN" => StalcraftItemRank.Veteran,
				"RANK_MASTER" => StalcraftItemRank.Master,
				"RANK_LEGEND" => StalcraftItemRank.Legend,
				"QUEST_ITEM" => StalcraftItemRank.Quest,
				_ => LogUnknown(reader.Value.ToString()),
			};
		}

		/// <inheritdoc/>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value is null)
			{
				writer.WriteNull();
				return;
			}

			// Values outside the seven mapped ranks are written as an empty string, not null. When
			// read back, that string is logged as unknown and becomes the default rank.
			string result = value switch
			{
				StalcraftItemRank.Default => "DEFAULT",
				StalcraftItemRank.Newbie => "RANK_NEWBIE",
				StalcraftItemRank.Stalker => "RANK_STALKER",
				StalcraftItemRank.Veteran => "RANK_VETERAN",
				StalcraftItemRank.Master => "RANK_MASTER",
				StalcraftItemRank.Legend => "RANK_LEGEND",
				StalcraftItemRank.Quest => "QUEST_ITEM",
				_ => string.Empty
			};

			writer.WriteValue(result);
		}

		/// <summary>
		/// Lets deserialization continue when an unknown rank string arrives: the raw string is
		/// logged through the static Serilog logger and the enum's default value is returned.
		/// </summary>
		private StalcraftItemRank LogUnknown(string value)
		{
			Log.Logger.Warning("Unknown item rank color value {RankColor}", value);
			return default;
		}
	}
}
