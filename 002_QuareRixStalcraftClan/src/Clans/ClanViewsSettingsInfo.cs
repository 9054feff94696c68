/*
 * Holds a view cooldown and prefix length, which start at one day and 128, plus a ResourceVersion
 * that Json output omits while it is left at its default. Equality and hashing look only at
 * Cooldown and PrefixLength, so copies with different ResourceVersion values compare equal, while
 * Clone copies all three.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// <inheritdoc cref="IClanViewsSettings" />
    /// </summary>
    public sealed class ClanViewsSettingsInfo : IEquatable<ClanViewsSettingsInfo>, ICloneable
    {
        /// <inheritdoc/>
        [JsonProperty("cooldown")]
        public TimeSpan Cooldown { get; set; } = TimeSpan.FromDays(1);
        /// <inheritdoc/>
        [JsonProperty("prefixLength")]
        public int PrefixLength { get; set; } = 128;
        /// <inheritdoc/>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; set; }

        #region Equality
        public override bool Equals(object obj) => Equals(obj as ClanViewsSettingsInfo);
        /// <inheritdoc/>
        public bool Equals(ClanViewsSettingsInfo other)
        {
            // With other typed as this class, != runs the overloaded operator, whose comparer
            // returns early on a null side without calling back here.
            return other != null
                && this.Cooldown.Equals(other.Cooldown)
                && this.PrefixLength == other.PrefixLength;
        }

        public override int GetHashCode()
        {
            // Built from the same two fields Equals compares, so equal instances hash alike.
            return HashCode.Combine(Cooldown, PrefixLength);
        }
        #endregion

        #region Operators
        /// <summary>
        /// The default comparer treats two nulls as equal and one null as unequal.
        /// </summary>
        public static bool operator ==(ClanViewsSettingsInfo left, ClanViewsSettingsInfo right) => EqualityComparer<ClanViewsSettingsInfo>.Default.Equals(left, right);
        public static bool operator !=(ClanViewsSettingsInfo left, ClanViewsSettingsInfo right) => !(left == right);
        #endregion

        #region Cloning
        /// <inheritdoc/>
        public object Clone()
        {
            // All three members are value types, so the copy shares nothing with the source.
            return new ClanViewsSettingsInfo()
            {
                Cooldown = this.Cooldown,
                PrefixLength = this.PrefixLength,
                ResourceVersion = this.ResourceVersion
            };
        }
        #endregion
    }
}
