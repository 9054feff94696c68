using Newtonsoft.Json;
using System;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Request model used to remove a clan ban
    /// </summary>
    public sealed class RemoveClanBanRequest
    {
        /// <summary>
        /// Record Version (<see cref="ClanInfo.ResourceVersion"/>) that was being edited by client.<br />
        /// Used to prevent edit conflicts.
        /// </summary>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; init; }
    }
}
