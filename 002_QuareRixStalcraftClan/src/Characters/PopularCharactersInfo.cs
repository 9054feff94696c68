/*
 * Groups several lists of character links: all-time most popular, 7-day, 30-day and recently
 * viewed. Any list that is null is left out of the JSON. The lists are set once by the
 * constructor. A shared Empty instance gives callers a ready value with four empty sequences.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Characters
{
    [PrerenderingJsonConverter<PopularCharactersInfo>]
    public sealed class PopularCharactersInfo
    {
        [JsonProperty("mostPopular", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<CharacterLinkInfo> MostPopular { get; }
        [JsonProperty("mostPopular7d", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<CharacterLinkInfo> MostPopular7d { get; }
        [JsonProperty("mostPopular30d", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<CharacterLinkInfo> MostPopular30d { get; }
        [JsonProperty("recentlyViewed", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<CharacterLinkInfo> RecentlyViewed { get; }
        /// <summary>
        /// True only when MostPopular and RecentlyViewed are both non-null and empty. If either is
        /// null, the ?? true makes this false. The 7-day and 30-day lists are not checked.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty 
            => !(MostPopular?.Any() ?? true) && !(RecentlyViewed?.Any() ?? true);

        [JsonConstructor]
        public PopularCharactersInfo(IEnumerable<CharacterLinkInfo> mostPopular, IEnumerable<CharacterLinkInfo> recentlyViewed,
            IEnumerable<CharacterLinkInfo> mostPopular7d, IEnumerable<CharacterLinkInfo> mostPopular30d)
        {
            this.MostPopular = mostPopular;
            this.RecentlyViewed = recentlyViewed;
            this.MostPopular7d = mostPopular7d;
            this.MostPopular30d = mostPopular30d;
        }


        /// <summary>
        /// A single static instance shared by all callers. All four sequences are empty, so its
        /// IsEmpty is true.
        /// </summary>
        [JsonIgnore]
        public static PopularCharactersInfo Empty { get; } = new PopularCharactersInfo(Enumerable.Empty<CharacterLinkInfo>(), Enumerable.Empty<CharacterLinkInfo>(), Enumerable.Empty<CharacterLinkInfo>(), Enumerable.Empty<CharacterLinkInfo>());
    }
}
