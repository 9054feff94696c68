/*
 * Reads a JSON object of string pairs into a Dictionary, swapping each key for its interned
 * instance when one exists, so repeated language keys share one string. Writing passes the value
 * to the serializer, and JSON null becomes null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace QuareRix.StalcraftClan.Utilities.Serialization;

public class TranslationInterningDictionaryConverter : JsonConverter
{
	static TranslationInterningDictionaryConverter()
	{
		// to make sure they have the same references we intern them before anything else
		string.Intern("en");
		// Interning here means string.IsInterned below finds these keys from the very first read.
		string.Intern("ru");
	}

	public override bool CanConvert(Type objectType)
		=> objectType.IsAssignableTo(typeof(IDictionary<string, string>)) || objectType.IsAssignableTo(typeof(IReadOnlyDictionary<string, string>));

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
			return null;

		JObject jsonObject = JObject.Load(reader);
		return ReadDictionary(jsonObject, serializer);
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		if (value == null)
		{
			writer.WriteNull();
			return;
		}
		serializer.Serialize(writer, value);
	}

	public static Dictionary<string, string> ReadDictionary(JObject jsonObject, JsonSerializer serializer)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>(jsonObject.Count);
		foreach (JProperty jProp in jsonObject.Properties())
		{
			// IsInterned returns the pooled string or null, and unknown keys are kept as read
			// without being added to the pool. Duplicate keys overwrite, so the last one wins.
			string interned = string.IsInterned(jProp.Name) ?? jProp.Name;
			string value = jProp.Value.ToObject<string>(serializer);
			dictionary[interned] = value;
		}
		return dictionary;
	}
}
