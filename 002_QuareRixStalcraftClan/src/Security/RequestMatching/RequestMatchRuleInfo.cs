/*
 * One rule of HTTP request matching: an enabled flag, an optional note and a list of conditions
 * that must all match. Conditions are serialized with full type names, so each one is restored as
 * its concrete class. Equality and hashing ignore TemporaryID, so two rules with the same content
 * compare equal while still being told apart by that per-instance ID.
 */
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Security.RequestMatching;

namespace QuareRix.StalcraftClan.Security.RequestMatching
{
    /// <summary>Contains information on a rule for HTTP request matching.</summary>
    public sealed class RequestMatchRuleInfo : IRequestMatchRule, IRequestMatchable, IEquatable<RequestMatchRuleInfo>, ISanitizable
    {
        /// <summary>Whether this rule is enabled.</summary>
        [JsonProperty("enabled")]
        public bool IsEnabled { get; set; } = true;
        /// <summary>Note on the rule.</summary>
        [JsonProperty("note", NullValueHandling = NullValueHandling.Ignore)]
        public string? Note { get; set; }
        /// <summary>List of conditions to check in order.</summary>
        [JsonProperty("conditions", ItemTypeNameHandling = TypeNameHandling.All)]
        public List<IRequestMatchConditionInfo> Conditions { get; set; } = new List<IRequestMatchConditionInfo>();

        /// <summary>Whether this request match rule is valid (all conditions are valid).</summary>
        [JsonIgnore]
        public bool IsValid => Conditions.TrueForAll(condition => condition.IsValid);
        /// <summary>
        /// Exposes the same list through the interface as plain conditions, so callers of
        /// IRequestMatchRule see only the matching behaviour.
        /// </summary>
        [JsonIgnore]
        IEnumerable<IRequestMatchCondition> IRequestMatchRule.Conditions => Conditions;

        /// <summary>Temporary ID, used to differentiate entries that may have same values during diffing (and help UI repainting because of that).</summary>
        [JsonIgnore]
        public Guid TemporaryID { get; init; } = Guid.NewGuid();

        /// <inheritdoc/>
        public override bool Equals(object? obj) => Equals(obj as RequestMatchRuleInfo);
        /// <summary>Determines whether specified object is equal to current object.</summary>
        public bool Equals(RequestMatchRuleInfo? other) => other != null
            && IsEnabled == other.IsEnabled
            && Conditions.Same(other.Conditions, false)
            && Note == other.Note;

        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(IsEnabled, Conditions.GetSequenceHashCode(), Note);

        /// <summary>Checks whether request matches this rule.</summary>
        /// <remarks>This will return <see langword="false"/> if rule or any of conditions are disabled.</remarks>
        public bool Matches(HttpRequestContext context)
        {
            // A disabled rule never matches, whatever its conditions.
            if (!IsEnabled)
                return false;
            // Conditions are evaluated in list order and evaluation stops at the first non-match.
            // An enabled rule with an empty list matches every request.
            return Conditions.TrueForAll(condition => condition.Matches(context));
        }

        /// <summary>Removes invalid conditions and dangling references.</summary>
        public void Sanitize()
        {
            // Blank or whitespace-only notes are stored as null, so they are left out of the JSON.
            Note = string.IsNullOrWhiteSpace(Note) ? null : Note;
            // Walking backwards keeps the indices of not-yet-visited items valid when RemoveAt
            // shifts the tail.
            for (int i = Conditions.Count - 1; i >= 0; i--)
            {
                IRequestMatchConditionInfo? condition = Conditions[i];
                if (condition == null)
                    Conditions.RemoveAt(i);
                else
                    condition.Sanitize();
            }
        }
    }
}
