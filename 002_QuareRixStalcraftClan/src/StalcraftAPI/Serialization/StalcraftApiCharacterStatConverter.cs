/*
 * Converts character stats between JSON objects shaped as id, type and value, and
 * StalcraftApiCharacterStat, with the "type" field choosing how "value" is read and written.
 * ReadJson and WriteJson hand the per-type work to the public DeserializeValue and SerializeValue
 * helpers. Both helpers switch over Integer, Decimal, Date and Duration and throw
 * InvalidOperationException for any other type. Durations travel as whole milliseconds and dates
 * as ISO 8601 round-trip strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace QuareRix.StalcraftClan.StalcraftAPI.Serialization;

/// <summary>Serializes <see cref="StalcraftApiCharacterStat"/> to and from JSON.</summary>
public sealed class StalcraftApiCharacterStatConverter : JsonConverter
{
    /// <summary>Determines whether this instance can convert the specified object type.</summary>
    /// <returns>True if this instance can convert the specified object type; false otherwise.</returns>
    public override bool CanConvert(Type objectType) => objectType == typeof(StalcraftApiCharacterStat);

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        JObject jStat = JObject.Load(reader);
        if (jStat is null)
            return null;

        StalcraftApiStatType type = jStat["type"].ToObject<StalcraftApiStatType>();
        string id = jStat["id"].ToObject<string>(serializer);
        // Interning makes every stat with the same id share one string instance, which saves
        // memory when many characters carry the same stat ids.
        id = string.Intern(id);
        JToken jValue = jStat["value"];

        // DeserializeValue returns a boxed value of exactly the type each case unboxes, so these
        // casts line up. Changing one switch without the other raises InvalidCastException.
        return type switch
        {
            StalcraftApiStatType.Integer => new StalcraftApiCharacterStat(id, (int)DeserializeValue(type, jValue, serializer)),
            StalcraftApiStatType.Decimal => new StalcraftApiCharacterStat(id, (double)DeserializeValue(type, jValue, serializer)),
            StalcraftApiStatType.Date => new StalcraftApiCharacterStat(id, (DateTime)DeserializeValue(type, jValue, serializer)),
            StalcraftApiStatType.Duration => new StalcraftApiCharacterStat(id, (TimeSpan)DeserializeValue(type, jValue, serializer)),
            _ => throw UnsupportedApiTypeException(type)
        };
    }

    /// <summary>
    /// Duration values are milliseconds, so a JSON value of 90000 becomes a TimeSpan of one minute
    /// thirty seconds.
    /// </summary>
    public static object DeserializeValue(StalcraftApiStatType apiType, JToken value, JsonSerializer serializer) => apiType switch
    {
        StalcraftApiStatType.Integer => value.ToObject<int>(serializer),
        StalcraftApiStatType.Decimal => value.ToObject<double>(serializer),
        StalcraftApiStatType.Date => value.Value<DateTime>(),
        StalcraftApiStatType.Duration => TimeSpan.FromMilliseconds(value.ToObject<long>()),
        _ => throw UnsupportedApiTypeException(apiType)
    };

    /// <summary>Writes the JSON representation of the object.</summary>
    /// <param name="writer">The <see cref="Newtonsoft.Json.JsonWriter" /> to write to.</param>
    /// <param name="value">The value.</param>
    /// <param name="serializer">The calling serializer.</param>
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value is null)
        {
            writer.WriteNull();
            return;
        }

        StalcraftApiCharacterStat stat = (StalcraftApiCharacterStat)value;
        // The value is serialized first, using ApiType, so a Value whose runtime type doesn't
        // match ApiType fails at the cast in SerializeValue before anything is written.
        JToken jValue = SerializeValue(stat.ApiType, stat.Value, serializer);

        JObject jStat = new JObject
        {
            new JProperty("id", JToken.FromObject(stat.ID, serializer)), 
            new JProperty("type", JToken.FromObject(stat.ApiType, serializer)),
            new JProperty("value", jValue)
        };
        jStat.WriteTo(writer);
    }

    /// <summary>
    /// Dates are marked as UTC without conversion and written with the "O" format, ending in Z.
    /// Durations are truncated to whole milliseconds, so 1.7 ms is written as 1.
    /// </summary>
    public static JToken SerializeValue(StalcraftApiStatType apiType, object value, JsonSerializer serializer) => apiType switch
    {
        StalcraftApiStatType.Integer => JToken.FromObject((int)value, serializer),
        StalcraftApiStatType.Decimal => JToken.FromObject((double)value, serializer),
        StalcraftApiStatType.Date => JToken.FromObject(DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc).ToString("O")), // roundtrip format
        StalcraftApiStatType.Duration => JToken.FromObject((long)((TimeSpan)value).TotalMilliseconds, serializer),
        _ => throw UnsupportedApiTypeException(apiType)
    };

    private static InvalidOperationException UnsupportedApiTypeException(StalcraftApiStatType apiType)
        => new InvalidOperationException($"Unsupported Stalcraft API type {apiType}.");
}
