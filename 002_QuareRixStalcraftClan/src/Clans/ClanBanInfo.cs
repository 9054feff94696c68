/*
 * Describes one ban issued against a clan: its type, optional reason and duration, optional
 * expiration time and issue time. Instances come from JSON through the private parameterless
 * constructor, which lets the serializer fill the init-only properties. They can also come from
 * the public constructor, which sets every field at once. A null reason, duration or expiration is
 * left out of serialized output, and so is a default ID.
 */
using System;
using Newtonsoft.Json;
using QuareRix.Utilities.UniqueIDs;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Clan ban info.</summary>
    public sealed class ClanBanInfo : IClanBan, IIdentifiable
    {
        /// <summary>Ban unique ID.</summary>
        [JsonProperty("id", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ID { get; init; }
        /// <summary>Ban type.</summary>
        [JsonProperty("type")]
        public ClanBanType Type { get; init; }
        /// <summary>Ban reason.</summary>
        [JsonProperty("reason", NullValueHandling = NullValueHandling.Ignore)]
        public string? Reason { get; init; }
        /// <summary>Ban duration.</summary>
        [JsonProperty("duration", NullValueHandling = NullValueHandling.Ignore)]
        public TimeSpan? Duration { get; init; }
        /// <summary>Ban expiration timestamp, if any.</summary>
        [JsonProperty("expirationTimestamp", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ExpirationTime { get; init; }
        /// <summary>Timestamp of when the ban was issued.</summary>
        [JsonProperty("timestamp")]
        public DateTime IssuedAt { get; init; }

        [JsonConstructor]
        private ClanBanInfo()
        { }

        /// <summary>
        /// The expiration is stored as passed and is not computed from issuedAt and duration.
        /// </summary>
        public ClanBanInfo(Guid id, ClanBanType type, string? reason, TimeSpan? duration, DateTime? expiration, DateTime issuedAt) : this()
        {
            this.ID = id;
            this.Type = type;
            this.Reason = reason;
            this.Duration = duration;
            this.ExpirationTime = expiration;
            this.IssuedAt = issuedAt;
        }
    }
}
