/*
 * Request-match condition that compares the request path with a text value under one of ten match
 * types, including negated forms and regex. Instance Matches builds the regex when needed and
 * hands everything to the static Matches, which turns a null value into empty text and dispatches
 * on the type. IsValid requires a defined type and, for the starts-with types, a value beginning
 * with '/'. Sanitize replaces a null value with an empty string, and equality, hashing and cloning
 * use only Value and MatchType.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Security.RequestMatching.Conditions
{
    /// <summary>Represents path single request match conditions.</summary>
    [JsonDiscriminator("RequestMatching:Conditions:Path")]
    public sealed class PathRequestMatchConditionInfo : IRequestMatchConditionInfo, IRequestMatchCondition, ICloneable, ISanitizable, IEquatable<PathRequestMatchConditionInfo?>
    {
        /// <summary>String value to match the path against.</summary>
        [JsonProperty("value")]
        public string? Value { get; set; }
        /// <summary>Type of match.</summary>
        [JsonProperty("matchType")]
        public StringRequestMatchType MatchType { get; set; }

        /// <inheritdoc />
        [JsonIgnore]
        public bool IsValid
            => MatchType.IsDefined()
            && (MatchType is not (StringRequestMatchType.StartsWith or StringRequestMatchType.NotStartsWith)
              || Value.StartsWith('/'));

        /// <summary>
        /// Used by JSON deserialization, which fills the properties through their public setters.
        /// </summary>
        [JsonConstructor]
        private PathRequestMatchConditionInfo() { }
        /// <summary>Creates new instance of the <see cref="PathRequestMatchConditionInfo"/>.</summary>
        /// <param name="value">Value to match against the path.</param>
        /// <param name="matchType">Match mode.</param>
        public PathRequestMatchConditionInfo(string? value, StringRequestMatchType matchType)
        {
            this.Value = value;
            this.MatchType = matchType;
        }

        /// <summary>
        /// A new regex is built from Value on each call, case-insensitive and culture-invariant.
        /// For non-regex types null is returned, and the static Matches does not read it.
        /// </summary>
        private Regex? GetMatchRegex() => MatchType is StringRequestMatchType.Regex or StringRequestMatchType.NotRegex
            ? new Regex(Value ?? string.Empty, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant)
            : null;
        /// <inheritdoc />
        public bool Matches(HttpRequestContext context) => this.Matches(context.Request.Path);
        /// <inheritdoc cref="Matches(HttpRequestContext)"/>
        public bool Matches(PathString path) => Matches(path, Value, MatchType, GetMatchRegex());
        /// <summary>Checks request path against given value.</summary>
        /// <param name="path">Path to check.</param>
        /// <param name="matchValue">Value to check against.</param>
        /// <param name="matchType">Type of match to perform.</param>
        /// <param name="matchRegex">Compiled regex to use for matching. Required for <see cref="StringRequestMatchType.Regex"/>.</param>
        /// <returns>Whether condition matches.</returns>
        public static bool Matches(PathString path, string? matchValue, StringRequestMatchType matchType, Regex? matchRegex)
        {
            // A null match value is treated as empty text, so Contains with no value is true for
            // any path text.
            matchValue ??= string.Empty;
            // The starts-with types compare whole segments rather than characters, so "/api"
            // matches "/api" and "/api/items" but not "/apix". The string is converted to a
            // PathString, which requires a leading '/'; this is why IsValid demands that prefix.
            // The other text types compare ordinally, ignoring case, and an undefined type throws
            // InvalidOperationException.
            return matchType switch
            {
                StringRequestMatchType.Contains => path.Value.Contains(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.StartsWith => path.StartsWithSegments(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.Regex => matchRegex.IsMatch(path.Value ?? string.Empty),
                StringRequestMatchType.EndsWith => path.Value.EndsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.Equals => path.Value.Equals(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotContains => !path.Value.Contains(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotStartsWith => !path.StartsWithSegments(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotRegex => !matchRegex.IsMatch(path.Value ?? string.Empty),
                StringRequestMatchType.NotEndsWith => !path.Value.EndsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotEquals => !path.Value.Equals(matchValue, StringComparison.OrdinalIgnoreCase),
                _ => throw new InvalidOperationException($"Cannot match against match type {matchType}.")
            };
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj) => Equals(obj as PathRequestMatchConditionInfo);
        /// <inheritdoc />
        public bool Equals(PathRequestMatchConditionInfo? other) => other != null
            && Value == other.Value
            && MatchType == other.MatchType;

        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(Value, MatchType);

        /// <inheritdoc/>
        public object Clone() => new PathRequestMatchConditionInfo(Value, MatchType);

        /// <inheritdoc />
        public void Sanitize()
        {
            // Only null is replaced and an empty value is kept, so a condition sanitized from null
            // then matches under the rules for empty text.
            Value ??= string.Empty;
        }
    }
}
