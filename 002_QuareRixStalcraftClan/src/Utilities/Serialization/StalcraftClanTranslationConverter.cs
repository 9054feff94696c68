/*
 * Maps StalcraftClanTranslationInfo to a JSON object of language-keyed text. Reading loads the
 * whole object and passes it to the shared dictionary reader in
 * TranslationInterningDictionaryConverter. Writing emits one property per pair of the dictionary
 * that the value converts to.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuareRix.StalcraftClan.Utilities.Serialization;

/// <summary>JSON.NET converter reading and writing <see cref="StalcraftClanTranslationInfo"/> as a flat object of language keys, such as <c>{"en":"…","ru":"…"}</c>.</summary>
public class StalcraftClanTranslationConverter : JsonConverter
{
	/// <inheritdoc/>
	public override bool CanConvert(Type objectType)
		=> objectType == typeof(StalcraftClanTranslationInfo);

	/// <inheritdoc/>
	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
			return null;
		// JObject.Load consumes the entire object, leaving the reader on its closing brace as
		// Json.NET requires. A token that does not start an object makes it throw.
		JObject jsonObject = JObject.Load(reader);
		return new StalcraftClanTranslationInfo(TranslationInterningDictionaryConverter.ReadDictionary(jsonObject, serializer));
	}

	/// <inheritdoc/>
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		// A null value, or any other type, is written as JSON null, which ReadJson turns back into
		// null.
		if (value is not StalcraftClanTranslationInfo translations)
		{
			writer.WriteNull();
			return;
		}
		writer.WriteStartObject();
		// The cast relies on the type's conversion to Dictionary<string, string>. Properties come
		// out in that dictionary's enumeration order.
		foreach (KeyValuePair<string, string> pair in (Dictionary<string, string>)translations)
		{
			writer.WritePropertyName(pair.Key);
			writer.WriteValue(pair.Value);
		}
		writer.WriteEndObject();
	}
}
