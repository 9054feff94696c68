/*
 * Maps the item bound-state enum to and from the upper-case constants of the game API, and logs
 * names it does not know instead of failing on them.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using QuareRix.StalcraftClan.Utilities.Serialization;
using QuareRix.StalcraftClan.Items;

namespace QuareRix.StalcraftClan.StalcraftAPI.Serialization
{
	/// <summary>Provides serialization for <see cref="StalcraftItemBoundState"/>.</summary>
	public sealed class StalcraftApiItemBoundStateConverter : JsonConverter
	{
		/// <inheritdoc/>
		public override bool CanConvert(Type objectType)
			=> objectType == typeof(StalcraftItemBoundState) || objectType == typeof(StalcraftItemBoundState?);

		/// <inheritdoc/>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// A JSON null token has a null Value, so the result is null instead of an enum value.
			if (reader.Value is null)
				return null;

			// Matching is exact and case-sensitive: "none" does not match "NONE", so it goes to
			// LogUnknown.
			return reader.Value.ToString() switch
			{
				"NONE" => StalcraftItemBoundState.None,
				"NON_DROP" => StalcraftItemBoundState.NoDropOnDeath,
				"PERSONAL_ON_USE" => StalcraftItemBoundState.BindOnUse,
				"PERSONAL_ON_GET" => StalcraftItemBoundState.BindOnGet,
				"PERSONAL_DROP_ON_GET" => StalcraftItemBoundState.BindButDropOnDeath,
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

			// Unmapped enum values are written as an empty string, not null. Reading that string
			// back goes through LogUnknown and yields the default value.
			string result = value switch
			{
				StalcraftItemBoundState.None => "NONE",
				StalcraftItemBoundState.NoDropOnDeath => "NON_DROP",
				StalcraftItemBoundState.BindOnUse => "PERSONAL_ON_USE",
				StalcraftItemBoundState.BindOnGet => "PERSONAL_ON_GET",
				StalcraftItemBoundState.BindButDropOnDeath => "PERSONAL_DROP_ON_GET",
				_ => string.Empty
			};
			
			writer.WriteValue(result);
		}

		/// <summary>
		/// Writes the unrecognised text to the global Serilog logger and returns the enum's default
		/// value. Because no exception is thrown, one unknown API value does not stop the rest of
		/// the item from deserializing.
		/// </summary>
		private StalcraftItemBoundState LogUnknown(string value)
		{
			Log.Logger.Warning("Unknown item bound state value {BoundState}", value);
			return default;
		}
	}
}
