/*
 * Lets Json.NET read and write ASP.NET Core PathString values as plain JSON strings. JSON null is
 * handled differently for the plain and the nullable type.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Utilities.Serialization;

/// <summary>JSON.NET converter writing <see cref="PathString"/> as its string value.</summary>
public class PathStringConverter : JsonConverter
{
	/// <inheritdoc/>
	public override bool CanConvert(Type objectType)
		=> objectType == typeof(PathString) || objectType == typeof(PathString?);

	/// <inheritdoc/>
	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		// JSON null gives null for PathString? but PathString.Empty for the plain struct, so a
		// null token never throws here.
		if (reader.TokenType == JsonToken.Null)
			return objectType == typeof(PathString?) ? null : PathString.Empty;
		// The cast assumes a string token, so a number token throws InvalidCastException. The
		// PathString constructor throws unless the text is empty or starts with '/'.
		return new PathString((string)reader.Value);
	}

	/// <inheritdoc/>
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		// An empty PathString (HasValue false) is written as null. It therefore reads back as
		// Empty or as null, depending on the target type.
		if (value is PathString path && path.HasValue)
			writer.WriteValue(path.Value);
		else
			writer.WriteNull();
	}
}
