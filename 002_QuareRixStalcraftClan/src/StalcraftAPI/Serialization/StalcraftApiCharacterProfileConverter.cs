/*
 * Reshapes character profile JSON so the nested "clan" object maps onto flat profile properties
 * and back. On read, the "info" and "member" children of "clan" become root properties "clanInfo"
 * and "clanMember", and the adjusted object then populates a new StalcraftApiCharacterProfile. On
 * write, the profile is turned into a JObject and those two root properties are moved back under a
 * new "clan" object. The two directions mirror each other, so a property rename on one side needs
 * the same rename on the other.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI.Serialization;

/// <summary>Serializes <see cref="StalcraftApiCharacterProfile"/> to and from JSON.</summary>
public sealed class StalcraftApiCharacterProfileConverter : JsonConverter
{
    /// <summary>Determines whether this instance can convert the specified object type.</summary>
    /// <returns>True if this instance can convert the specified object type; false otherwise.</returns>
    public override bool CanConvert(Type objectType) => objectType == typeof(StalcraftApiCharacterProfile);

    /// <summary>
    /// Buffers the whole object with JObject.Load so properties can be moved before binding. A
    /// profile with no "clan" object is populated unchanged.
    /// </summary>
    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        JObject jProfile = JObject.Load(reader);
        if (jProfile is null)
            return null;

        // move clan info and membership out of "clan" into the profile's root
        if (jProfile["clan"] is JObject jClan)
        {
            SerializationHelper.MovePropertyIfExists(ref jClan, ref jProfile, "info", "clanInfo");
            SerializationHelper.MovePropertyIfExists(ref jClan, ref jProfile, "member", "clanMember");
        }

        StalcraftApiCharacterProfile profile = new StalcraftApiCharacterProfile();
        // Population runs after the move, so the profile members bound to "clanInfo" and
        // "clanMember" receive the clan data.
        jProfile.PopulateObject(profile, null, serializer);
        return profile;
    }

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

        StalcraftApiCharacterProfile profile = (StalcraftApiCharacterProfile)value;
        JObject jProfile = JObject.FromObject(profile);
        // When Clan is null no "clan" object is added, so output carries a "clan" key only for
        // profiles that have a clan.
        if (profile.Clan is not null)
        {
            JObject clanTemp = new JObject();
            SerializationHelper.MovePropertyIfExists(ref jProfile, ref clanTemp, "clanInfo", "info");
            SerializationHelper.MovePropertyIfExists(ref jProfile, ref clanTemp, "clanMember", "member");
            jProfile.Add("clan", clanTemp);
        }
        jProfile.WriteTo(writer);
    }
}
