using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Request to delete a clan.</summary>
    public sealed class ClanDeleteRequest
    {
        /// <summary>Resource version.</summary>        
        [JsonProperty("resourceVersion"), Required]
        public Guid ResourceVersion { get; }

        /// <summary>Creates new <see cref="ClanDeleteRequest"/> instance.</summary>
        /// <param name="resourceVersion">Resource version.</param>
        [JsonConstructor]
        public ClanDeleteRequest(Guid resourceVersion)
        {
            // The version is sent back so the delete applies only to the version the client last
            // saw.
            this.ResourceVersion = resourceVersion;
        }
    }
}
