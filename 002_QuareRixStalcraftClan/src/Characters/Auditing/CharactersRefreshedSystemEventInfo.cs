/*
 * Audit event payload, serialized with Newtonsoft.Json, recording how long a character refresh
 * took and which characters it covered.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Auditing;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Characters.Auditing
{
    [JsonDiscriminator("SystemEvent:Characters:CharactersRefreshed")]
    public sealed class CharactersRefreshedSystemEventInfo : SystemEventInfoBase
    {
        [JsonProperty("duration")]
        public required TimeSpan Duration { get; init; }
        /// <summary>
        /// DefaultValueHandling.Ignore drops the "characters" property from the JSON when it holds
        /// its default, which is null for this reference type.
        /// </summary>
        [JsonProperty("characters", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public required IEnumerable<CharacterReferenceInfo> Characters { get; init; }

        /// <summary>
        /// Newtonsoft fills id and timestamp through this constructor, matching JSON property names
        /// to parameter names, and then sets the required init properties.
        /// </summary>
        [JsonConstructor]
        public CharactersRefreshedSystemEventInfo(Guid id, DateTime timestamp) : base(id, timestamp) 
        { 
        }
    }
}
