/*
 * Holds one character ban (its type, reason, duration, expiration time and time of issue) in a
 * form Newtonsoft.Json can read and write. All properties are init-only, so an instance does not
 * change after it is created or deserialized. When written to JSON, the ID is left out if it is an
 * empty Guid, and reason, duration and expiration are left out if they are null.
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents character's ban.</summary>
    public sealed class CharacterBanInfo : ICharacterBan, IIdentifiable
    {
        /// <summary></summary>
        [JsonProperty("id", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ID { get; init; }
        /// <summary></summary>
        [JsonProperty("type")]
        public CharacterBanType Type { get; init; }
        /// <summary></summary>
        [JsonProperty("reason", NullValueHandling = NullValueHandling.Ignore)]
        public string Reason { get; init; }
        /// <summary></summary>
        [JsonProperty("duration", NullValueHandling = NullValueHandling.Ignore)]
        public TimeSpan? Duration { get; init; }
        /// <summary></summary>
        [JsonProperty("expirationTimestamp", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ExpirationTime { get; init; }
        /// <summary></summary>
        [JsonProperty("timestamp")]
        public DateTime IssuedAt { get; init; }

        /// <summary>
        /// Newtonsoft.Json uses this private constructor to create an empty instance and then fills
        /// the init-only properties from the JSON properties that match.
        /// </summary>
        [JsonConstructor]
        private CharacterBanInfo() { }

        /// <summary>Creates new instance of <see cref="CharacterBanInfo"/>.</summary>
        /// <param name="id"><see cref="ID"/>.</param>
        /// <param name="type"><see cref="Type"/>.</param>
        /// <param name="reason"><see cref="Reason"/>.</param>
        /// <param name="duration"><see cref="Duration"/>.</param>
        /// <param name="expiration"><see cref="ExpirationTime"/>.</param>
        /// <param name="issuedAt"><see cref="IssuedAt"/>.</param>
        public CharacterBanInfo(Guid id, CharacterBanType type, string reason, TimeSpan? duration, DateTime? expiration, DateTime issuedAt)
            : this()
        {
            // Values are stored as given, with no checks; for example, a null expiration makes
            // IsExpired return false, so the ban never expires.
            this.ID = id;
            this.Type = type;
            this.Reason = reason;
            this.Duration = duration;
            this.ExpirationTime = expiration;
            this.IssuedAt = issuedAt;
        }
    }
}
