/*
 * Stat value types, read from and written to JSON as upper-case strings such as "DECIMAL" through
 * the string enum converter.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuareRix.StalcraftClan.StalcraftAPI;

[JsonConverter(typeof(StringEnumConverter))]
public enum StalcraftApiStatType
{
    [EnumMember(Value = "INTEGER")]
    Integer,
    [EnumMember(Value = "DECIMAL")]
    Decimal,
    [EnumMember(Value = "DATE")]
    Date,
    [EnumMember(Value = "DURATION")]
    Duration
}
