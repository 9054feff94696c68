using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents character's name history record.</summary>
    public sealed class CharacterNameHistoryRecordInfo : ISimpleHistoricalRecord<string>
    {
        /// <summary>Timestamp of when this name stopped being in use.</summary>
        [JsonProperty("until")]
        public DateTime Until { get; init; }
        /// <summary></summary>
        [JsonProperty("name")]
        public string Name { get; init; }

        /// <summary>
        /// Name doubles as the generic value, and Until as the generic timestamp.
        /// </summary>
        [JsonIgnore]
        string ISimpleHistoricalRecord<string>.Value => this.Name;
        /// <summary>
        /// Timestamp here means when the name stopped being used, not when it started.
        /// </summary>
        [JsonIgnore]
        DateTime ISimpleHistoricalRecord<string>.Timestamp => this.Until;

        /// <summary>Creates new instance of <see cref="CharacterNameHistoryRecordInfo"/>.</summary>
        /// <param name="until"><see cref="Until"/>.</param>
        /// <param name="name"><see cref="Name"/>.</param>
        public CharacterNameHistoryRecordInfo(DateTime until, string name)
        {
            // Until is the end of the name's use, not its start.
            this.Until = until;
            this.Name = name;
        }
    }
}
