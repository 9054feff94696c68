using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Auditing;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Items.Auditing
{
    /// <summary>Represents audit entry of a system event for Stalcraft items update</summary>
    [JsonDiscriminator("SystemEvent:Items:ItemsUpdated")]
    public sealed class StalcraftItemsUpdatedSystemEventInfo : SystemEventInfoBase
    {
        /// <summary>The region for which items were updated</summary>
        [JsonProperty("region")]
        public required StalcraftRegion Region { get; init; }

        /// <summary>Total number of items after the update</summary>
        [JsonProperty("itemsCount")]
        public required int ItemsCount { get; init; }

        /// <summary>Duration of the update</summary>
        [JsonProperty("duration")]
        public required TimeSpan Duration { get; init; }

        /// <summary>Creates new <see cref="StalcraftItemsUpdatedSystemEventInfo"/></summary>
        /// <param name="id">ID of the event</param>
        /// <param name="timestamp">When the event happened</param>
        public StalcraftItemsUpdatedSystemEventInfo(Guid id, DateTime timestamp)
            : base(id, timestamp) { }
    }
}
