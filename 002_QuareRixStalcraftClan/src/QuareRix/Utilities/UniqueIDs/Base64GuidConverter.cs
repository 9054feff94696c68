/*
 * Writes Base64Guid as its string form for Json.NET. Reading accepts either that base64 text or
 * any standard Guid string, so both spellings deserialize to the same value.
 */
using Newtonsoft.Json;

namespace QuareRix.Utilities.UniqueIDs;

/// <summary>Json.NET converter writing <see cref="Base64Guid"/> as its base64 text.</summary>
public class Base64GuidConverter : JsonConverter
{
	/// <inheritdoc/>
	public override bool CanConvert(Type objectType)
		=> objectType == typeof(Base64Guid) || objectType == typeof(Base64Guid?);

	/// <inheritdoc/>
	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
			return objectType == typeof(Base64Guid?) ? null : throw new JsonSerializationException($"Cannot convert null to {nameof(Base64Guid)}.");
		// Any non-null token is turned into text, so number or boolean tokens are also tried as a
		// guid before failing.
		string text = reader.Value?.ToString();
		if (Base64Guid.TryParse(text, out Base64Guid result))
			return result;
		// This fallback takes the hyphenated and other formats that Guid.TryParse accepts, and
		// wraps them as a Base64Guid.
		if (Guid.TryParse(text, out Guid guid))
			return new Base64Guid(guid);
		throw new JsonSerializationException($"'{text}' is not a valid {nameof(Base64Guid)}.");
	}

	/// <inheritdoc/>
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		// A null value, or anything that is not a Base64Guid, is written as JSON null.
		if (value is Base64Guid guid)
			writer.WriteValue(guid.ToString());
		else
			writer.WriteNull();
	}
}
