/*
 * A stored condition whose JSON carries its type name, while IsValid is never serialized.
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Security.RequestMatching;

[JsonAddTypeName]
public interface IRequestMatchConditionInfo : IRequestMatchCondition, ICloneable, ISanitizable
{
    [JsonIgnore]
    bool IsValid { get; }
}
