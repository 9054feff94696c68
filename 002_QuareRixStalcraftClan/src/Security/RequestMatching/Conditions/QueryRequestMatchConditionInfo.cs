/*
 * Request-match condition that compares the raw query string, including its leading '?', with a
 * text value under one of ten match types. Instance Matches prepares an optional regex and calls
 * the static Matches, which maps a null value to empty text and dispatches on the type. IsValid
 * requires a defined type and, for the starts-with types, a value that begins with '?', since
 * QueryString.Value carries that prefix. Equality, hashing and cloning cover only Value and
 * MatchType.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Security.RequestMatching.Conditions
{
    /// <summary>Represents query single request match conditions.</summary>
    [JsonDiscriminator("RequestMatching:Conditions:Query")]
    public sealed class QueryRequestMatchConditionInfo : IRequestMatchConditionInfo, IRequestMatchCondition, ICloneable, ISanitizable, IEquatable<QueryRequestMatchConditionInfo?>
    {
        /// <summary>String value to match the query against.</summary>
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
              || Value.StartsWith('?'));

        /// <summary>
        /// Used by JSON deserialization, which then sets the properties through their setters.
        /// </summary>
        [JsonConstructor]
        private QueryRequestMatchConditionInfo() { }
        /// <summary>Creates new instance of the <see cref="QueryRequestMatchConditionInfo"/>.</summary>
        /// <param name="value">Value to match against the query.</param>
        /// <param name="matchType">Match mode.</param>
        public QueryRequestMatchConditionInfo(string? value, StringRequestMatchType matchType)
        {
            this.Value = value;
            this.MatchType = matchType;
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj) => Equals(obj as QueryRequestMatchConditionInfo);
        /// <inheritdoc />
        public bool Equals(QueryRequestMatchConditionInfo? other) => other != null
            && Value == other.Value
            && MatchType == other.MatchType;

        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(Value, MatchType);

        /// <summary>
        /// Builds a fresh case-insensitive, culture-invariant regex from Value on each call, but
        /// only for the two regex types; other types get null.
        /// </summary>
        private Regex? GetMatchRegex() => MatchType is StringRequestMatchType.Regex or StringRequestMatchType.NotRegex
            ? new Regex(Value ?? string.Empty, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant)
            : null;
        /// <inheritdoc />
        public bool Matches(HttpRequestContext context) => this.Matches(context.Request.QueryString);
        /// <inheritdoc cref="Matches(HttpRequestContext)"/>
        public bool Matches(QueryString query) => Matches(query, Value, MatchType, GetMatchRegex());
        /// <summary>Checks request query against given value.</summary>
        /// <param name="query">Query to check.</param>
        /// <param name="matchValue">Value to check against.</param>
        /// <param name="matchType">Type of match to perform.</param>
        /// <param name="matchRegex">Compiled regex to use for matching. Required for <see cref="StringRequestMatchType.Regex"/>.</param>
        /// <returns>Whether condition matches.</returns>
        public static bool Matches(QueryString query, string? matchValue, StringRequestMatchType matchType, Regex? matchRegex)
        {
            // A null match value is treated as empty text, and it is compared against the query's
            // Value, which starts with '?' when present.
            matchValue ??= string.Empty;
            // Unlike the path condition, starts-with here is a plain character prefix, so "?page"
            // matches "?page=2" and also "?pages=1". The regex types test the whole query text;
            // for example, the pattern ^\?id= matches ?id=5. All text comparisons are ordinal and
            // ignore case, and an undefined match type throws InvalidOperationException.
            return matchType switch
            {
                StringRequestMatchType.Contains => query.Value.Contains(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.StartsWith => query.Value.StartsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.Regex => matchRegex.IsMatch(query.Value ?? string.Empty),
                StringRequestMatchType.EndsWith => query.Value.EndsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.Equals => query.Value.Equals(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotContains => !query.Value.Contains(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotStartsWith => !query.Value.StartsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotRegex => !matchRegex.IsMatch(query.Value ?? string.Empty),
                StringRequestMatchType.NotEndsWith => !query.Value.EndsWith(matchValue, StringComparison.OrdinalIgnoreCase),
                StringRequestMatchType.NotEquals => !query.Value.Equals(matchValue, StringComparison.OrdinalIgnoreCase),
                _ => throw new InvalidOperationException($"Cannot match against match type {matchType}.")
            };
        }

        /// <inheritdoc/>
        public object Clone() => new QueryRequestMatchConditionInfo(Value, MatchType);

        /// <inheritdoc />
        public void Sanitize()
        {
            // Only null is replaced with empty text and the match type is left unchanged, so an
            // undefined type is still reported by IsValid.
            Value ??= string.Empty;
        }
    }
}
