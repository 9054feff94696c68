/*
 * Two helpers for Json.NET token trees: one moves a property from one JObject to another,
 * optionally renaming it, and the other fills an existing object from a token or one of its
 * sub-tokens.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace QuareRix.StalcraftClan.Utilities.Serialization;

/// <summary>Static class holding external serialization-related tools</summary>
public static class SerializationHelper
{
	public static void MovePropertyIfExists(ref JObject source, ref JObject target, string propertyName, string newPropertyName = null)
	{
		ArgumentNullException.ThrowIfNull(source, nameof(source));
		ArgumentNullException.ThrowIfNull(target, nameof(target));
		ArgumentNullException.ThrowIfNull(propertyName, nameof(propertyName));
		// A missing property is a no-op, and target is left unchanged.
		if (!source.ContainsKey(propertyName))
			return;

		// save & remove old
		JToken tokenValue = source[propertyName];
		source.Remove(propertyName);

		// use old name if no new name provided
		if (newPropertyName == null)
			newPropertyName = propertyName;

		// add to target
		target.Add(new JProperty(newPropertyName, tokenValue));
	}

	public static void PopulateObject<T>(this JToken token, T target, string childPath = null, JsonSerializer serializer = null)
	{
		JToken sectionToken = childPath != null ? token.SelectToken(childPath) : token;
		// An unmatched childPath leaves target untouched instead of throwing.
		if (sectionToken == null)
			return;
		// CreateDefault applies JsonConvert.DefaultSettings when these are set.
		serializer ??= JsonSerializer.CreateDefault();
		using JsonReader sectionReader = sectionToken.CreateReader();
		serializer.Populate(sectionReader, target);
	}
}
