/*
 * Carries the JSON body of a clan ban request, where the ban type must be present and defaults to
 * Global while reason and duration are optional. Sanitize folds a blank reason into null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Request to ban a clan.</summary>
    public sealed class AddClanBanRequest : ISanitizable
    {
        /// <summary>Type of the ban.</summary>
        [JsonProperty("type", Required = Required.Always)]
        public ClanBanType Type { get; set; } = ClanBanType.Global;
        /// <summary>Reason of the ban.</summary>
        [JsonProperty("reason")]
        public string? Reason { get; set; }
        /// <summary>Ban duration.</summary>
        [JsonProperty("duration")]
        public TimeSpan? Duration { get; set; }
        /// <summary>Resource version.</summary>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; init; }

        public void Sanitize()
        {
            // Empty and whitespace-only reasons both become null, so later code sees one "no
            // reason" state.
            if (string.IsNullOrWhiteSpace(Reason))
                Reason = null;
        }
    }
}
