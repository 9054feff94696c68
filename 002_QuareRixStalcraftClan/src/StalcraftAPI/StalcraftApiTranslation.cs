/*
 * Represents a translatable text: a key, optional arguments, and a map from language code to text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI;

// https://eapi.stalcraft.net/docs#/paths/~1static~1en~1items~1{item-id}.json/get
public sealed class StalcraftApiTranslation : IStalcraftTranslatable
{
    [JsonProperty("type")]
    public string Type { get; init; } = "translation";
    [JsonProperty("key")]
    public string Key { get; init; }
    /// <summary>
    /// Args is left out of the output when it is null.
    /// </summary>
    [JsonProperty("args", NullValueHandling = NullValueHandling.Ignore)]
    public JObject Args { get; init; }
    [JsonProperty("lines")]
    [JsonConverter(typeof(TranslationInterningDictionaryConverter))]
    public Dictionary<string, string> Lines { get; init; }

    /// <summary>
    /// Returns null when Lines is null or has no entry for the language; by default it asks for
    /// "en".
    /// </summary>
    public string GetTranslation(string language = "en")
    {
        string result = null;
        this.Lines?.TryGetValue(language, out result);
        return result;
    }
}
