/*
 * Holds a list of request-matching rules that can be sanitized, compared, deep-copied and tested
 * against an HttpRequestContext. A request matches the settings when at least one rule matches it,
 * so an empty rule list matches nothing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan.Security.RequestMatching
{
    public sealed class RequestMatchingSettingsInfo : IEquatable<RequestMatchingSettingsInfo>, ICloneable, ISanitizable, IRequestMatchable
    {
        [JsonProperty("rules")]
        public List<RequestMatchRuleInfo> Rules { get; set; } = new();
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; init; }

        public void Sanitize()
        {
            foreach (var rule in this.Rules)
                rule.Sanitize();
        }

        public override bool Equals(object obj) => this.Equals(obj as RequestMatchingSettingsInfo);
        /// <summary>
        /// ResourceVersion takes no part in equality, so two settings with the same rules but
        /// different versions compare equal.
        /// </summary>
        public bool Equals(RequestMatchingSettingsInfo other)
        {
            return other != null
                && this.Rules.Same(other.Rules, false);
        }

        public object Clone()
        {
            // Builds new rule objects and clones each condition instead of sharing the original
            // lists, so editing the clone's rules leaves the source's rules unchanged.
            return new RequestMatchingSettingsInfo()
            {
                Rules = this.Rules.Select(r => new RequestMatchRuleInfo()
                {
                    IsEnabled = r.IsEnabled,
                    TemporaryID = r.TemporaryID,
                    Note = r.Note,
                    Conditions = r.Conditions.Select(c => (IRequestMatchConditionInfo)c.Clone()).ToList()
                }).ToList(),
                ResourceVersion = this.ResourceVersion
            };
        }

        public bool Matches(HttpRequestContext context) => this.Rules.Any(rule => rule.Matches(context));
    }
}
