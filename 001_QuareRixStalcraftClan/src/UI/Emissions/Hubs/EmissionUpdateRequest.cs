/*
 * Immutable request holding a single region. Both JSON serializers build it through its
 * constructor, because Region has no setter.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace QuareRix.StalcraftClan.UI.Emissions.Hubs
{
    public sealed class EmissionUpdateRequest
    {
        [Newtonsoft.Json.JsonProperty]
        public StalcraftRegion Region { get; }

        [Newtonsoft.Json.JsonConstructor]
        [System.Text.Json.Serialization.JsonConstructor]
        public EmissionUpdateRequest(StalcraftRegion region)
        { 
            this.Region = region;
        }
    }
}
