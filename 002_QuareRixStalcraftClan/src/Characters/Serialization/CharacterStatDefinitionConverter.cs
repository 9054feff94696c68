/*
 * Read-only Newtonsoft.Json converter that builds a CharacterStatDefinition from a JSON object. It
 * flattens a "name" object that holds a nested "lines" map into a plain map before turning it into
 * StalcraftClanTranslationInfo, and drops a name that has "type" but no "lines". Id, type,
 * category, order and compareWinCondition are read from top-level properties. Serializing through
 * this converter is disabled.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using QuareRix.StalcraftClan.StalcraftAPI;

namespace QuareRix.StalcraftClan.Characters.Serialization
{
    public sealed class CharacterStatDefinitionConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(CharacterStatDefinition);
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            JObject data = JObject.Load(reader);
            if (data is null)
                return null;

            // The "lines" check runs first, so a name with both "type" and "lines" is flattened,
            // not dropped. Example: {"type":…,"lines":{"en":"Kills"}} becomes {"en":"Kills"}.
            JObject? nameData = data["name"] as JObject;
            if (nameData?.ContainsKey("lines") == true)
            {
                JObject lineData = nameData["lines"] as JObject;
                // RemoveAll detaches "lines" from nameData, but lineData still holds its own
                // properties, so the loop can copy them back onto the emptied parent.
                nameData.RemoveAll();
                foreach (JProperty line in lineData.Properties())
                    nameData.Add(line.Name, line.Value);
            }
            else if (nameData?.ContainsKey("type") == true)
                nameData = null;

            // Interning makes repeated stat IDs share one string instance. A missing "id" gives
            // null, and string.Intern throws ArgumentNullException on null.
            string id = string.Intern(data.Value<string>("id"));
            // Converts through the serializer so its registered converters and settings apply to
            // the stat type.
            StalcraftApiStatType type = data["type"].ToObject<StalcraftApiStatType>(serializer);
            string category = data.Value<string>("category");
            StalcraftClanTranslationInfo? name = nameData?.ToObject<StalcraftClanTranslationInfo>(serializer);
            // If "order" is absent, Value<int> yields 0.
            int order = data.Value<int>("order");
            // This conversion does not use the serializer, and a missing property falls back to
            // None.
            CharacterStatCompareWinningCondition winCondition = data["compareWinCondition"]?.ToObject<CharacterStatCompareWinningCondition>() ?? CharacterStatCompareWinningCondition.None;
            CharacterStatDefinition result = new(id, type, category, name)
            {
                Order = order,
                CompareWinningCondition = winCondition,
            };
            return result;
        }

        /// <summary>
        /// With CanWrite false, Newtonsoft skips this converter when serializing, so WriteJson is
        /// not reached through normal serialization.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
