/*
 * Holds one achievement read from JSON. Newtonsoft calls the attributed constructor, matching its
 * parameters to the "id", "title", "description" and "points" keys. Title and description are then
 * looked up per language, with "en" as the default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuareRix.StalcraftClan.Characters
{
    public sealed class CharacterAchievementInfo : ICacheableEntity<string>, ICharacterAchievement
    {
        [JsonProperty("id")]
        public string ID { get; }
        [JsonProperty("title")]
        public StalcraftClanTranslationInfo Title { get; }
        [JsonProperty("description")]
        public StalcraftClanTranslationInfo Description { get; }
        [JsonProperty("points")]
        public int Points { get; }

        [JsonConstructor]
        public CharacterAchievementInfo(string id, StalcraftClanTranslationInfo title, StalcraftClanTranslationInfo description, int points)
        {
            ID = id;
            Title = title;
            Description = description;
            Points = points;
        }

        /// <summary>
        /// Returns null when no title object was deserialized; otherwise the lookup for the
        /// requested language is left to the translation object.
        /// </summary>
        public string? GetTitle(string language = "en")
            => Title?.GetTranslation(language);

        public string? GetDescription(string language = "en")
            => Description?.GetTranslation(language);

        /// <summary>
        /// Implemented explicitly, so the cache key, which is simply the ID, is only reachable
        /// through the interface and not from the class itself.
        /// </summary>
        string ICacheableEntity<string>.GetCacheKey() => ID;
    }
}
