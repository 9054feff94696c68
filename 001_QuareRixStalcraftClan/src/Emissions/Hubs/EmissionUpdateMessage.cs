/*
 * Wraps one EmissionInfo for the emission hub. Both JSON libraries build it through the
 * constructor, and Newtonsoft names the property "emission".
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace QuareRix.StalcraftClan.Emissions.Hubs
{
    public sealed class EmissionUpdateMessage
    {
        [JsonProperty("emission")]
        public EmissionInfo Emission { get; }

        [Newtonsoft.Json.JsonConstructor]
        [System.Text.Json.Serialization.JsonConstructor]
        public EmissionUpdateMessage(EmissionInfo emission)
        {
            this.Emission = emission;
        }
    }
}
