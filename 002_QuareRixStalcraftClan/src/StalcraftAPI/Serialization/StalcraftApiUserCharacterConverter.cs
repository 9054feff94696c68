/*
 * Converts between the API's nested character JSON and the flat StalcraftApiUserCharacter. In the
 * API layout, an information object holds the character's fields and a clan object holds info and
 * member. ReadJson lifts clan.info and clan.member to the root as clanInfo and clanMember before
 * filling the object, and WriteJson rebuilds the nested shape by hand.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI.Serialization
{
	/// <summary>Provides serialization for <see cref="StalcraftApiUserCharacter"/>.</summary>
	public sealed class StalcraftApiUserCharacterConverter : JsonConverter
	{
		/// <inheritdoc/>
		public override bool CanConvert(Type objectType)
			=> objectType == typeof(StalcraftApiUserCharacter);

		/// <inheritdoc/>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JObject root = JObject.Load(reader);
			if (root is null)
				return null;

			// Extract clanInfo and clanMember, move them to root
			if ((root["clan"] as JObject) is JObject clan)
			{
				SerializationHelper.MovePropertyIfExists(ref clan, ref root, "info", "clanInfo");
				SerializationHelper.MovePropertyIfExists(ref clan, ref root, "member", "clanMember");
			}

			StalcraftApiUserCharacter character = new StalcraftApiUserCharacter();
			// The first call passes "information", the key under which WriteJson places id, name
			// and creationTime. The second call passes none and reads the root, where clanInfo and
			// clanMember now sit.
			root.PopulateObject(character, "information", serializer);
			root.PopulateObject(character, null, serializer);
			return character;
		}

		/// <inheritdoc/>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value is null)
			{
				writer.WriteNull();
				return;
			}
			StalcraftApiUserCharacter character = (StalcraftApiUserCharacter)value;

			// write object back
			JObject root = new JObject(
				new JProperty("information", new JObject(
					new JProperty("id", JToken.FromObject(character.ID, serializer)),
					new JProperty("name", JToken.FromObject(character.Name, serializer)),
					new JProperty("creationTime", JToken.FromObject(character.CreationTime, serializer))
				)));

			// Both Clan and ClanMembership must be set. If either is null, no clan object is
			// written, so neither part appears in the output.
			if (character.Clan is not null && character.ClanMembership is not null)
				root.Add(new JProperty("clan", new JObject(
					new JProperty("info", JToken.FromObject(character.Clan, serializer)),
					new JProperty("member", JToken.FromObject(character.ClanMembership, serializer))
				)));

			root.WriteTo(writer);
		}
	}
}
