using System.Globalization;
using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Utilities.Discord.Serialization;

/// <summary>JSON.NET converter writing <see cref="DiscordID"/> as a string, as Discord does; reads a string or a number.</summary>
public class DiscordIDConverter : JsonConverter
{
	/// <inheritdoc/>
	public override bool CanConvert(Type objectType)
		=> objectType == typeof(DiscordID) || objectType == typeof(DiscordID?);

	/// <inheritdoc/>
	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
			return objectType == typeof(DiscordID?) ? null : throw new JsonSerializationException($"Cannot convert null to {nameof(DiscordID)}.");
		return new DiscordID(Convert.ToUInt64(reader.Value, CultureInfo.InvariantCulture));
	}

	/// <inheritdoc/>
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		if (value is DiscordID id)
			writer.WriteValue(id.Value.ToString(CultureInfo.InvariantCulture));
		else
			writer.WriteNull();
	}
}
