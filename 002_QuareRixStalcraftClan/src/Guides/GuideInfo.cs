using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Guides
{
    /// <summary>Represents information about a guide</summary>
    [PrerenderingJsonConverter<GuideInfo>]
    public sealed class GuideInfo
    {
        /// <summary>Additional information about the guide author</summary>
        [PrerenderingJsonConverter<AuthorInfo>]
        public class AuthorInfo
        {
            /// <summary>Name of the author</summary>
            [JsonProperty("name")]
            public string Name { get; }
            /// <summary>Whether the author is affiliated with the services</summary>
            [JsonProperty("affiliate")]
            public bool IsAffiliate { get; init; } = false;

            /// <summary>Creates new <see cref="AuthorInfo"/></summary>
            /// <param name="name">Name of the author</param>
            [JsonConstructor]
            public AuthorInfo(string name)
            {
                Name = name;
            }
        }

        /// <summary>Guide name</summary>
        [JsonProperty("name")]
        public string Name { get; }
        /// <summary>Guide slug</summary>
        [JsonProperty("slug")]
        public string Slug { get; }
        /// <summary>Guide's summary</summary>
        [JsonProperty("summary")]
        public string Summary { get; init; } = string.Empty;
        /// <summary>Guide's tags</summary>
        [JsonProperty("tags")]
        public ICollection<string> Tags { get; }
        /// <summary>Guide's keywords</summary>
        [JsonProperty("keywords")]
        public ICollection<string> AdditionalKeywords { get; }

        /// <summary>Guide's author</summary>
        public AuthorInfo Author { get; init; } = default!;

        /// <summary>
        /// The collections are copied into arrays, so later changes to the source sequences do not
        /// affect this guide, and a null input becomes empty.
        /// </summary>
        [JsonConstructor]
        public GuideInfo(string name, string slug, IEnumerable<string>? tags, IEnumerable<string>? additionalKeywords)
        {
            // Author is not set here and stays null until an initializer sets it.
            Name = name;
            Slug = slug;
            Tags = tags?.ToArray() ?? Array.Empty<string>();
            AdditionalKeywords = additionalKeywords?.ToArray() ?? Array.Empty<string>();
        }
    }
}
