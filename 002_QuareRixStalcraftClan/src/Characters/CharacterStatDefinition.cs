using Newtonsoft.Json;
using QuareRix.StalcraftClan.Characters.Serialization;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>Represents a character statistics definition.</summary>
    [PrerenderingJsonConverter<CharacterStatDefinition>]
    [JsonConverter(typeof(CharacterStatDefinitionConverter))]
    public sealed class CharacterStatDefinition : IEquatable<CharacterStatDefinition>
    {
        /// <summary>Unique, permanent stat ID.</summary>
        [JsonProperty("id")]
        public string ID { get; }
        /// <summary>Official Stalcraft API stat type of this statistic.</summary>
        [JsonProperty("type")]
        public StalcraftApiStatType ApiType { get; }
        /// <summary>Category of this statistic.</summary>
        [JsonProperty("category")]
        public string Category { get; }
        /// <summary>Name of this statistic.</summary>
        [JsonProperty("name", NullValueHandling = NullValueHandling.Include)]
        public StalcraftClanTranslationInfo Name { get; }
        /// <summary>Display order in the leaderboard.</summary>
        [JsonProperty("order")]
        public int Order { get; set; }
        /// <summary>Defines conditions under which character should be marked as winning this stat.</summary>
        [JsonProperty("compareWinCondition", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public CharacterStatCompareWinningCondition CompareWinningCondition { get; set; }

        /// <summary>Indicates if this stat is of a simple integer type.</summary>
        [JsonIgnore]
        public bool IsInteger => this.ApiType == StalcraftApiStatType.Integer;
        /// <summary>Indicates if this stat is of a simple decimal number type.</summary>
        [JsonIgnore]
        public bool IsDecimal => this.ApiType == StalcraftApiStatType.Decimal;
        /// <summary>Indicates if this stat is of a date type.</summary>
        [JsonIgnore]
        public bool IsDate => this.ApiType == StalcraftApiStatType.Date;
        /// <summary>Indicates if this stat is of a duration/time span type.</summary>
        [JsonIgnore]
        public bool IsDuration => this.ApiType == StalcraftApiStatType.Duration;

        /// <summary>Creates new instance of <see cref="CharacterStatDefinition"/>.</summary>
        /// <param name="id">Unique, permanent stat ID.</param>
        /// <param name="type">Official Stalcraft API stat type of this statistic.</param>
        /// <param name="category">Category of this statistic (general, PvP, PvE etc.).</param>
        /// <param name="name">Name of this statistic.</param>
        [JsonConstructor]
        public CharacterStatDefinition(string id, StalcraftApiStatType type, string category, StalcraftClanTranslationInfo name)
        {
            // Order and CompareWinningCondition are not set here and keep their defaults until
            // assigned.
            this.ID = id;
            this.ApiType = type;
            this.Category = category;
            this.Name = name;
        }

        /// <summary>Gets name of the stat for a given language or region code.</summary>
        /// <param name="language">Region or language code (e.g. <c>en</c>).</param>
        /// <returns>Name of the stat for a given <paramref name="language"/>.</returns>
        public string GetName(string language = "en")
            => this.Name.GetTranslation(language);

        /// <inheritdoc/>
        public override bool Equals(object obj) => this.Equals(obj as CharacterStatDefinition);
        /// <inheritdoc/>
        public bool Equals(CharacterStatDefinition other)
            => other != null
            && this.ID == other.ID 
            && this.ApiType == other.ApiType
            && this.Category == other.Category  
            && this.Name == other.Name
            && this.Order == other.Order
            && this.CompareWinningCondition == other.CompareWinningCondition;
        /// <inheritdoc/>
        public override int GetHashCode()
            => HashCode.Combine<string, StalcraftApiStatType, string, StalcraftClanTranslationInfo, int, CharacterStatCompareWinningCondition>(this.ID, this.ApiType, this.Category, this.Name, this.Order, this.CompareWinningCondition);
        /// <summary>Checks if two <see cref="CharacterStatDefinition"/> are equal.</summary>
        /// <param name="left">Left instance.</param>
        /// <param name="right">Right instance.</param>
        /// <returns><c>true</c> if <paramref name="left"/> and <paramref name="right"/> are equal, <c>false</c> otherwise.</returns>
        public static bool operator ==(CharacterStatDefinition left, CharacterStatDefinition right) => EqualityComparer<CharacterStatDefinition>.Default.Equals(left, right);
        /// <summary>Checks if two <see cref="CharacterStatDefinition"/> are not equal.</summary>
        /// <param name="left">Left instance.</param>
        /// <param name="right">Right instance.</param>
        /// <returns><c>true</c> if <paramref name="left"/> and <paramref name="right"/> are not equal, <c>false</c> otherwise.</returns>
        public static bool operator !=(CharacterStatDefinition left, CharacterStatDefinition right) => !(left == right);

        /// <summary>Checks differences between this (local) definition and Stalcraft API definition.</summary>
        /// <param name="apiDefinition">Stalcraft API definition.</param>
        /// <returns><c>true</c> if there are any changes between <paramref name="apiDefinition"/> and this (local) definition and they are relevant; <c>false</c> otherwise.</returns>
        /// <remarks><para>Changes are not relevant if they don't affect the API interpretations or effects, but are stylistic or informational - e.g. translations.</para></remarks>
        public bool HasChangesFrom(StalcraftApiCharacterStatDefinition apiDefinition)
        {
            // A definition with a different ID is treated as unrelated, so this returns false
            // rather than reporting a change.
            if (apiDefinition.ID != this.ID)
                return false;
            // Order and CompareWinningCondition are local-only and never compared, so changing
            // them here never counts as a change from the API definition.
            return this.ApiType != apiDefinition.ApiType
                || this.Category != apiDefinition.Category
                || !((IEnumerable<KeyValuePair<string, string>>)this.Name).Same(apiDefinition.Name?.Lines, true);
        }
    }
}
