using System.Text.Json;

namespace QuareRix.StalcraftClan.Utilities.Serialization;

/// <summary>System.Text.Json converter that hands <typeparamref name="T"/> over to JSON.NET with <see cref="JsonConfiguration.DefaultSerializer"/>, so models keep their JSON.NET attributes and constructors when persisted for prerendering.</summary>
/// <typeparam name="T">Type to convert.</typeparam>
public class PrerenderingJsonConverter<T> : System.Text.Json.Serialization.JsonConverter<T>
{
	/// <inheritdoc/>
	public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
	{
		using JsonDocument document = JsonDocument.ParseValue(ref reader);
		using StringReader textReader = new StringReader(document.RootElement.GetRawText());
		using Newtonsoft.Json.JsonTextReader jsonReader = new Newtonsoft.Json.JsonTextReader(textReader);
		return (T)JsonConfiguration.DefaultSerializer.Deserialize(jsonReader, typeToConvert);
	}

	/// <inheritdoc/>
	public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
	{
		using StringWriter textWriter = new StringWriter();
		JsonConfiguration.DefaultSerializer.Serialize(textWriter, value, typeof(T));
		writer.WriteRawValue(textWriter.ToString());
	}
}
