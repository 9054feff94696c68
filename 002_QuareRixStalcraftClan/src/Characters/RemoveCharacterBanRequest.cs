/*
 * Request body that carries only a ResourceVersion, which is omitted from JSON when it is
 * Guid.Empty.
 */
using Newtonsoft.Json;
using System;

namespace QuareRix.StalcraftClan.Characters
{
    public sealed class RemoveCharacterBanRequest
    {
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; init; }
    }
}
