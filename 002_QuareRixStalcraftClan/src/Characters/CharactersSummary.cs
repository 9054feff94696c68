/*
 * Holds read-only aggregate counts over stored characters together with the latest stored
 * character. All values are fixed by the constructor and exposed as get-only properties,
 * serialized with Json.NET. The active count is not stored; it is derived from the other two
 * counts.
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Characters
{
    public sealed class CharactersSummary
    {
        [JsonProperty("totalCount")]
        public int StoredTotalCharactersCount { get; }
        /// <summary>
        /// Computed on each read and never serialized. For example, a total of 120 with 20 deleted
        /// gives 100.
        /// </summary>
        [JsonIgnore]
        public int StoredActiveCharactersCount => StoredTotalCharactersCount - StoredDeletedCharactersCount;
        [JsonProperty("deletedCount")]
        public int StoredDeletedCharactersCount { get; }
        [JsonProperty("multipleFactionsHistoryCount")]
        public int MultipleFactionsHistoryCount { get; }
        [JsonProperty("multipleClansHistoryCount")]
        public int MultipleClansHistoryCount { get; }
        [JsonProperty("multipleNamesHistoryCount")]
        public int MultipleNamesHistoryCount { get; }
        [JsonProperty("latest")]
        public StoredCharacterInfo LatestCharacter { get; }

        /// <summary>
        /// Assigns each argument unchanged, with no validation. latestCharacter may be null if the
        /// caller passes null.
        /// </summary>
        public CharactersSummary(int storedTotalCharactersCount, int storedDeletedCharactersCount, int multipleFactionsHistoryCount,
            int multipleClansHistoryCount, int multipleNamesHistoryCount, StoredCharacterInfo latestCharacter)
        {
            this.StoredTotalCharactersCount = storedTotalCharactersCount;
            this.StoredDeletedCharactersCount = storedDeletedCharactersCount;
            this.MultipleFactionsHistoryCount = multipleFactionsHistoryCount;
            this.MultipleClansHistoryCount = multipleClansHistoryCount;
            this.MultipleNamesHistoryCount = multipleNamesHistoryCount;
            this.LatestCharacter = latestCharacter;
        }
    }
}
