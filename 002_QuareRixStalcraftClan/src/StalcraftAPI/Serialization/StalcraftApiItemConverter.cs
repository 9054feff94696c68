/*
 * Reshapes item JSON between two layouts. The API nests the bound state in a status object, while
 * StalcraftApiItem holds it as a root-level property; ReadJson lifts it out and WriteJson nests it
 * again.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI.Serialization
{
	/// <summary>Provides serialization for <see cref="StalcraftApiItem"/>.</summary>
	public sealed class StalcraftApiItemConverter : JsonConverter
	{
		/// <inheritdoc/>
		public override bool CanConvert(Type objectType)
			=> objectType == typeof(StalcraftApiItem);

		/// <inheritdoc/>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JObject root = JObject.Load(reader);
			if (root is null)
				return null;

			// Extract status.state and move it to root boundState
			if ((root["status"] as JObject) is JObject status)
				SerializationHelper.MovePropertyIfExists(ref status, ref root, "state", "boundState");

			StalcraftApiItem item = new StalcraftApiItem();
			// Runs after the move, so the bound state is already at the root as boundState when
			// the item is filled.
			root.PopulateObject(item, null, serializer);
			return item;
		}

		/// <inheritdoc/>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value is null)
			{
				writer.WriteNull();
				return;
			}

			StalcraftApiItem item = (StalcraftApiItem)value;

			JObject root = JObject.FromObject(item);
			// Add status.state object with bound state - if available
			if (item.BoundState != default)
			{
				// Built only when BoundState differs from its default, so an item with the default
				// bound state gets no status object.
				JObject status = new JObject();
				// The arguments are the reverse of ReadJson's call, mapping root boundState back
				// to status.state.
				SerializationHelper.MovePropertyIfExists(ref root, ref status, "boundState", "state");
				root.Add("status", status);
			}
			// write object back
			root.WriteTo(writer);
		}
	}
}
