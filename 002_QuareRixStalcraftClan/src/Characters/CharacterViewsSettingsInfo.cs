/*
 * Holds view-tracking settings and serializes them with Json.NET. Cooldown defaults to one day and
 * PrefixLength to 128. Equality and hashing use only those two values, while Clone also copies
 * ResourceVersion.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuareRix.StalcraftClan.Characters
{
    public sealed class CharacterViewsSettingsInfo : IEquatable<CharacterViewsSettingsInfo>, ICloneable
    {
        [JsonProperty("cooldown")]
        public TimeSpan Cooldown { get; set; } = TimeSpan.FromDays(1);
        [JsonProperty("prefixLength")]
        public int PrefixLength { get; set; } = 128;

        /// <summary>
        /// Dropped from JSON when it equals Guid.Empty, because DefaultValueHandling.Ignore skips
        /// default values.
        /// </summary>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; set; }

        public override bool Equals(object obj)
            => Equals(obj as CharacterViewsSettingsInfo);
        /// <summary>
        /// ResourceVersion is left out, so instances that differ only in version compare equal and
        /// hash alike.
        /// </summary>
        public bool Equals(CharacterViewsSettingsInfo other)
            => other != null
            && this.Cooldown.Equals(other.Cooldown)
            && this.PrefixLength == other.PrefixLength;
        public override int GetHashCode()
            => HashCode.Combine(Cooldown, PrefixLength);

        /// <summary>
        /// EqualityComparer.Default handles nulls first: two nulls are equal, and one null is
        /// unequal.
        /// </summary>
        public static bool operator ==(CharacterViewsSettingsInfo left, CharacterViewsSettingsInfo right)
            => EqualityComparer<CharacterViewsSettingsInfo>.Default.Equals(left, right);

        public static bool operator !=(CharacterViewsSettingsInfo left, CharacterViewsSettingsInfo right)
            => !(left == right);

        public object Clone()
            => new CharacterViewsSettingsInfo()
            {
                Cooldown = this.Cooldown,
                PrefixLength = this.PrefixLength,
                ResourceVersion = this.ResourceVersion
            };
    }
}
