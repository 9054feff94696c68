/*
 * Converts UnixTimestamp values to and from JSON numbers of seconds for Json.NET, and also covers
 * the nullable form. Reading accepts integer, float and numeric-string tokens. Any other token
 * fails with a JsonSerializationException.
 */
using Newtonsoft.Json;

namespace QuareRix.Utilities.Time.JsonNet;

/// <summary>Json.NET converter writing <see cref="UnixTimestamp"/> as a number of seconds.</summary>
public class UnixTimestampConverter : JsonConverter
{
	/// <inheritdoc/>
	public override bool CanConvert(Type objectType)
		=> objectType == typeof(UnixTimestamp) || objectType == typeof(UnixTimestamp?);

	/// <inheritdoc/>
	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		// Null is accepted only when the target is UnixTimestamp?; for the plain struct it throws
		// instead of yielding a default value.
		if (reader.TokenType == JsonToken.Null)
			return objectType == typeof(UnixTimestamp?) ? null : throw new JsonSerializationException($"Cannot convert null to {nameof(UnixTimestamp)}.");
		// Float tokens go through Convert.ToInt64, which rounds to the nearest whole second with
		// ties to even, so 1.5 gives 2 and 2.5 also gives 2.
		if (reader.TokenType is JsonToken.Integer or JsonToken.Float)
			return new UnixTimestamp(Convert.ToInt64(reader.Value, System.Globalization.CultureInfo.InvariantCulture));
		// Unlike the numeric branch, this parse uses the current culture, so "1700000000" parses,
		// while "1.5" fails and falls through to the exception.
		if (reader.TokenType == JsonToken.String && long.TryParse((string)reader.Value, out long value))
			return new UnixTimestamp(value);
		throw new JsonSerializationException($"Unexpected token {reader.TokenType} when reading {nameof(UnixTimestamp)}.");
	}

	/// <inheritdoc/>
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		// A null value, or any object that is not a UnixTimestamp, is written as JSON null.
		if (value is UnixTimestamp timestamp)
			writer.WriteValue(timestamp.Value);
		else
			writer.WriteNull();
	}
}
