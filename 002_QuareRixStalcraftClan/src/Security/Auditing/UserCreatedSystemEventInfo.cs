using System;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Security.Auditing
{
    /// <summary>Represents a user created in system event.</summary>
    [JsonDiscriminator("SystemEvent:Security:UserCreated")]
    public sealed class UserCreatedSystemEventInfo : Utilities.Auditing.SystemEventInfoBase
    {
        /// <summary>ID of user created.</summary>
        [JsonProperty("userId")]
        public Guid UserID { get; init; }
        /// <summary>Name of the user created at creation.</summary>
        [JsonProperty("userName")]
        public string? UserName { get; init; }

        /// <summary>Creates new instance of <see cref="UserCreatedSystemEventInfo"/>.</summary>
        /// <param name="id">ID of the event.</param>
        /// <param name="timestamp">Timestamp of the event.</param>
        public UserCreatedSystemEventInfo(Guid id, DateTime timestamp) : base(id, timestamp) { }
    }
}
