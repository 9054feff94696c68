/*
 * Models the editable part of a clan profile: recruitment state, website and Discord links,
 * languages, activities, two contact lists and the resource version. FromClan copies a ClanInfo
 * through the same trimming and de-duplication helpers that Sanitize applies to incoming data, so
 * both kinds of request are normalized alike. Equality compares scalar fields directly and contact
 * lists as sequences, while hashing folds contacts without regard to order. The resource version
 * takes part in neither equality nor hashing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Request to edit clan information.</summary>
    public sealed class ClanEditRequest : ISanitizable, IEquatable<ClanEditRequest>
    {
        /// <summary>Clan recruitment state.</summary>
        [JsonProperty("recruitmentState"), Required]
        public ClanRecruitment RecruitmentState { get; set; } = ClanRecruitment.Unknown;

        /// <summary>Clan website URL.</summary>
        [JsonProperty("websiteUrl", NullValueHandling = NullValueHandling.Ignore), Url]
        public string? WebsiteURL { get; set; }
        /// <summary>Clan Discord server URL.</summary>
        [JsonProperty("discordUrl", NullValueHandling = NullValueHandling.Ignore), Url]
        public string? DiscordURL { get; set; }

        /// <summary>Clan moderator languages.</summary>
        [JsonProperty("languages")]
        public ClanLanguage Languages { get; set; }
        /// <summary>Clan main activities.</summary>
        [JsonProperty("mainActivities")]
        public ClanActivity MainActivities { get; set; }

        /// <summary>Clan in-game contact names.</summary>
        [JsonProperty("ingameContacts", NullValueHandling = NullValueHandling.Include), MaxLength(ClanEditValidator.MaxInGameContacts)]
        public ICollection<string>? InGameContacts { get; set; } = new HashSet<string>();
        /// <summary>Clan Discord contact names.</summary>
        [JsonProperty("discordContacts", NullValueHandling = NullValueHandling.Include), MaxLength(ClanEditValidator.MaxDiscordContacts)]
        public ICollection<string>? DiscordContacts { get; set; } = new HashSet<string>();

        /// <summary>Resource version.</summary>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; init; }

        /// <summary>Creates new <see cref="ClanEditRequest"/> instance.</summary>
        [JsonConstructor]
        public ClanEditRequest()
        { }

        /// <summary>Create new clan edit request instance based on existing clan.</summary>
        /// <param name="clan">The clan to base the edit request on.</param>
        /// <returns>New <see cref="ClanEditRequest"/> instance.</returns>
        public static ClanEditRequest FromClan(ClanInfo clan)
            => new ClanEditRequest()
            {
                RecruitmentState = clan.RecruitmentState,
                InGameContacts = SanitizeContacts(clan.InGameContacts),
                DiscordContacts = SanitizeContacts(clan.DiscordContacts),
                WebsiteURL = SanitizeURL(clan.WebsiteURL),
                DiscordURL = SanitizeURL(clan.DiscordURL),
                Languages = clan.Languages,
                ResourceVersion = clan.ResourceVersion,
                MainActivities = clan.MainActivities
            };

        /// <summary>
        /// Replaces each contact collection with a fresh HashSet and each URL with its trimmed form
        /// or null. After this call the contact lists are never null, even if the JSON sent null
        /// for them.
        /// </summary>
        public void Sanitize()
        {
            this.InGameContacts = SanitizeContacts(this.InGameContacts);
            this.DiscordContacts = SanitizeContacts(this.DiscordContacts);
            this.WebsiteURL = SanitizeURL(this.WebsiteURL);
            this.DiscordURL = SanitizeURL(this.DiscordURL);
        }

        /// <summary>
        /// Trims each entry, drops null, empty and whitespace entries, and removes duplicates with
        /// the default case-sensitive comparer, so "Bob" and "bob" both survive. Example: [" Ann ",
        /// "Ann", " ", null] gives {"Ann"}. A null input yields an empty set.
        /// </summary>
        private static HashSet<string> SanitizeContacts(IEnumerable<string>? contacts)
            => contacts?.Select(s => s?.Trim()).Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToHashSet()
                ?? new HashSet<string>();

        /// <summary>Sanitized the URL.</summary>
        /// <param name="url">Raw URL.</param>
        /// <returns>Sanitized URL. <c>null</c> if empty or white space.</returns>
        private static string? SanitizeURL(string? url)
        {
            // Whitespace-only links become null, so the serializer's null handling leaves them
            // out.
            if (string.IsNullOrWhiteSpace(url))
                return null;
            return url.Trim();
        }

        public override bool Equals(object? obj)
            => this.Equals(obj as ClanEditRequest);

        /// <summary>
        /// Scalar fields use ==, so URLs compare ordinally and case-sensitively. Contact lists must
        /// hold the same items in the same enumeration order.
        /// </summary>
        public bool Equals(ClanEditRequest? other)
        {
            return other != null
                && this.RecruitmentState == other.RecruitmentState
                && this.WebsiteURL == other.WebsiteURL
                && this.DiscordURL == other.DiscordURL
                && this.Languages == other.Languages
                && this.MainActivities == other.MainActivities
                && EnumerableExtensions.Same(this.InGameContacts, other.InGameContacts, ignoreOrder: false)
                && EnumerableExtensions.Same(this.DiscordContacts, other.DiscordContacts, ignoreOrder: false);
        }

        /// <summary>
        /// The contact collections are hashed by their contents, independent of order.
        /// MainActivities is also not part of the hash.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(
            this.RecruitmentState,
            ContactsHash(this.InGameContacts), ContactsHash(this.DiscordContacts),
            this.WebsiteURL, this.DiscordURL,
            this.Languages);

        /// <summary>
        /// Sums the entry hashes with wrapping addition. Because addition is commutative, {"a","b"}
        /// and {"b","a"} hash the same. A null collection and an empty one both give 0.
        /// </summary>
        private static int ContactsHash(IEnumerable<string>? contacts)
            => contacts?.Aggregate(0, (h, s) => unchecked(h + (s?.GetHashCode() ?? 0))) ?? 0;

        /// <summary>
        /// EqualityComparer.Default routes to Equals(ClanEditRequest). It treats two nulls as equal
        /// and a single null as unequal, without calling back into this operator.
        /// </summary>
        public static bool operator ==(ClanEditRequest? left, ClanEditRequest? right) => EqualityComparer<ClanEditRequest>.Default.Equals(left, right);
        public static bool operator !=(ClanEditRequest? left, ClanEditRequest? right) => !(left == right);
    }
}
