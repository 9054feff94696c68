using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents a request to a character ban.</summary>
    /// <remarks>
    /// <para>By default, this character ban will only affect views.</para>
    /// <para>Allow-listed app tokens will always be able to view banned characters, regardless of ban settings.</para>
    /// </remarks>
    public sealed class AddCharacterBanRequest : ISanitizable
    {
        /// <summary>Resource Version of the character settings.</summary>
        /// <remarks><para>Use <c>null</c> to ignore Resource Version. Ignoring Resource Version may instead cause requests to override other, existing bans if <see cref="Type"/> matches.</para></remarks>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; init; }
        /// <summary>Type that character should be banned for.</summary>
        [JsonProperty("type", Required = Required.Always)]
        public CharacterBanType Type { get; set; } = CharacterBanType.Views;
        /// <summary>Reason for character ban. Visible in character view for comparison if banned, and for clan members and app tokens that are allowlisted to view banned characters.</summary>
        [JsonProperty("reason")]
        public string Reason { get; set; }
        /// <summary>Duration of the ban, starting from the time of this request.</summary>
        [JsonProperty("duration")]
        public TimeSpan? Duration { get; set; }

        /// <inheritdoc cref="ISanitizable"/>
        public void Sanitize()
        {
            // Whitespace-only reasons become null, which IsBanReasonValid always accepts.
            if (string.IsNullOrWhiteSpace(this.Reason))
                this.Reason = null;
        }
    }
}
