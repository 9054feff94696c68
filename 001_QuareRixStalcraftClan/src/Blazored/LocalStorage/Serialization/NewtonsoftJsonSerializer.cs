/*
 * Implements IJsonSerializer with Newtonsoft's JsonConvert and passes no per-call settings, so
 * stored values are written and read through Newtonsoft.
 */
using Newtonsoft.Json;

namespace Blazored.LocalStorage.Serialization
{
    /// <summary>
    /// Provide Newtonsoft JsonConvert serializer for Blazored.LocalStorage
    /// </summary>
    public sealed class NewtonsoftJsonSerializer : IJsonSerializer
    {
        /// <inheritdoc />
        public T Deserialize<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text);
        }

        /// <inheritdoc />
        public string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
