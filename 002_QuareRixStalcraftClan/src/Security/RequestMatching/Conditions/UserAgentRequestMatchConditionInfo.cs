/*
 * Decides whether an HTTP request's User-Agent header satisfies a configured string condition:
 * contains, starts with, ends with, equals, regex, or the negation of one of these, compared
 * case-insensitively. The instance Matches reads the header, uses null when the header is absent,
 * and passes it with Value, MatchType and a regex built for regex modes to the static Matches,
 * which does the comparison. The class serializes to JSON under a discriminator. IsValid checks
 * that MatchType is a defined enum value, and Sanitize replaces a null Value. Equality, hashing
 * and cloning use only Value and MatchType.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Security.RequestMatching.Conditions
{
    /// <summary>Represents User-Agent single request match conditions.</summary>
    [JsonDiscriminator("RequestMatching:Conditions:UserAgent")]
    public sealed class UserAgentRequestMatchConditionInfo : IRequestMatchConditionInfo, IRequestMatchCondition, ICloneable, ISanitizable, IEquatable<UserAgentRequestMatchConditionInfo?>
    {
        /// <summary>String value to match the User-Agent against.</summary>
        [JsonProperty("value")]
        public string? Value { get; set; }
        /// <summary>Type of match.</summary>
        [JsonProperty("matchType")]
        public StringRequestMatchType MatchType { get; set; }

        /// <summary>
        /// A new Regex is constructed on every call, so each regex-mode match builds the pattern
        /// again. A null Value becomes an empty pattern, which matches any input. Non-regex modes
        /// get null here, and the static method does not read the regex for them.
        /// </summary>
        private Regex? GetMatchRegex() => MatchType is StringRequestMatchType.Regex or StringRequestMatchType.NotRegex
            ? new Regex(Value ?? string.Empty, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant)
            : null;
        /// <inheritdoc />
        public bool Matches(HttpRequestContext context) => this.Matches(context.Request.Headers.TryGetValue(HeaderNames.UserAgent, out StringValues userAgent) ? (string?)userAgent : null);
        /// <inheritdoc cref="Matches(HttpRequestContext)"/>
        public bool Matches(string? userAgent) => Matches(userAgent, Value, MatchType, GetMatchRegex());
        /// <summary>Checks request User-Agent against given value.</summary>
        /// <param name="userAgent">User agent string to check.</param>
        /// <param name="matchValue">Value to check against.</param>
        /// <param name="matchType">Type of match to perform.</param>
        /// <param name="matchRegex">Compiled regex to use for matching. Required for <see cref="StringRequestMatchType.Regex"/>.</param>
        /// <returns>Whether condition matches.</returns>
        public static bool Matches(string? userAgent, string? matchValue, StringRequestMatchType matchType, Regex? matchRegex)
        {
            // Surrounding whitespace never affects the result, and a missing header counts as an
            // empty string. So Equals with value "" matches a request that has no User-Agent, and
            // so does NotContains "bot".
            userAgent = userAgent?.Trim() ?? string.Empty;
            // Every string contains, starts with and ends with the empty string, so with a null or
            // empty value Contains, StartsWith and EndsWith always match and their negations never
            // do.
            matchValue ??= string.Empty;
            // Comparisons are ordinal and ignore case, so StartsWith "Mozilla" matches
            // "MOZILLA/5.0". A match type outside the listed cases throws instead of returning
            // false.
            return matchType switch
            {
                StringRequestMatchType.Contains => userAgent.Contains(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.StartsWith => userAgent.StartsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.Regex => matchRegex.IsMatch(userAgent),
                StringRequestMatchType.EndsWith => userAgent.EndsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.Equals => userAgent.Equals(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotContains => !userAgent.Contains(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotStartsWith => !userAgent.StartsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotRegex => !matchRegex.IsMatch(userAgent),
                StringRequestMatchType.NotEndsWith => !userAgent.EndsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotEquals => !userAgent.Equals(matchValue, StringComparison.OrdinalIgnoreCase),
                _ => throw new InvalidOperationException($"Cannot match against match type {matchType}.")
            };
        }

        /// <inheritdoc />
        [JsonIgnore]
        public bool IsValid => MatchType.IsDefined();

        /// <summary>
        /// Json.NET uses this parameterless constructor when deserializing, then fills Value and
        /// MatchType from the "value" and "matchType" properties.
        /// </summary>
        [JsonConstructor]
        private UserAgentRequestMatchConditionInfo() { }
        /// <summary>Creates new instance of the <see cref="UserAgentRequestMatchConditionInfo"/>.</summary>
        /// <param name="value">Value to match against the User-Agent.</param>
        /// <param name="matchType">Match mode.</param>
        public UserAgentRequestMatchConditionInfo(string? value, StringRequestMatchType matchType)
        {
            this.Value = value;
            this.MatchType = matchType;
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj) => Equals(obj as UserAgentRequestMatchConditionInfo);
        /// <inheritdoc />
        public bool Equals(UserAgentRequestMatchConditionInfo? other) => other != null
            && Value == other.Value
            && MatchType == other.MatchType;

        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(Value, MatchType);

        /// <inheritdoc/>
        public object Clone() => new UserAgentRequestMatchConditionInfo(Value, MatchType);

        /// <inheritdoc />
        public void Sanitize()
        {
            // Only a null Value is replaced. MatchType is left for IsValid to report. Equality
            // treats null and "" as different, so sanitizing can change Equals and GetHashCode
            // results.
            Value ??= string.Empty;
        }
    }
}
