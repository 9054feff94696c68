/*
 * Holds the settings for character refreshing, serialized by Json.NET under short keys such as
 * "rate" and "minAge". It is a mutable settings object with value equality over its six settings.
 * ResourceVersion is excluded from equality but carried along by Clone. No property has an
 * initializer, so a new instance starts disabled, with zero durations and zero counts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuareRix.StalcraftClan.Characters
{
    public sealed class CharactersRefreshSettingsInfo : ICloneable, IEquatable<CharactersRefreshSettingsInfo>
    {
        [JsonProperty("enabled")]
        public bool IsEnabled { get; set; }
        [JsonProperty("includeDeleted")]
        public bool IncludeDeleted { get; set; }
        [JsonProperty("rate")]
        public TimeSpan RefreshRate { get; set; }
        [JsonProperty("minAge")]
        public TimeSpan MinTimeSinceLastRefresh { get; set; }
        [JsonProperty("batchSize")]
        public int BatchSize { get; set; }
        [JsonProperty("minAvailableTokens")]
        public int MinAvailableTokens { get; set; }

        /// <summary>
        /// Omitted from JSON when it is Guid.Empty, because of DefaultValueHandling.Ignore.
        /// </summary>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; set; }

        /// <summary>
        /// Copies all seven properties, including ResourceVersion, so the clone keeps the same
        /// version as the source.
        /// </summary>
        public object Clone()
            => new CharactersRefreshSettingsInfo()
            {
                IsEnabled = this.IsEnabled,
                IncludeDeleted = this.IncludeDeleted,
                RefreshRate = this.RefreshRate,
                MinTimeSinceLastRefresh = this.MinTimeSinceLastRefresh,
                BatchSize = this.BatchSize,
                MinAvailableTokens = this.MinAvailableTokens,
                ResourceVersion = this.ResourceVersion
            };
        public override bool Equals(object obj)
            => Equals(obj as CharactersRefreshSettingsInfo);
        /// <summary>
        /// Compares the six settings and ignores ResourceVersion, so an object read back with a
        /// newer version still equals one with identical settings.
        /// </summary>
        public bool Equals(CharactersRefreshSettingsInfo other)
            => other != null
            && this.IsEnabled == other.IsEnabled
            && this.IncludeDeleted == other.IncludeDeleted
            && this.RefreshRate.Equals(other.RefreshRate)
            && this.MinTimeSinceLastRefresh.Equals(other.MinTimeSinceLastRefresh)
            && this.BatchSize == other.BatchSize
            && this.MinAvailableTokens == other.MinAvailableTokens;
        /// <summary>
        /// Hashes exactly the six fields that Equals compares, which keeps equal objects hashing
        /// alike.
        /// </summary>
        public override int GetHashCode()
            => HashCode.Combine(IsEnabled, IncludeDeleted, RefreshRate, MinTimeSinceLastRefresh, BatchSize, MinAvailableTokens);
        /// <summary>
        /// Null-aware through EqualityComparer.Default: null == null is true, and null == instance
        /// is false.
        /// </summary>
        public static bool operator ==(CharactersRefreshSettingsInfo left, CharactersRefreshSettingsInfo right)
            => EqualityComparer<CharactersRefreshSettingsInfo>.Default.Equals(left, right);

        public static bool operator !=(CharactersRefreshSettingsInfo left, CharactersRefreshSettingsInfo right)
            => !(left == right);
    }
}
