using System;

namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Cache key based on <see cref="StalcraftRegion"/> and an ID string.
    /// </summary>
    public struct RegionAndIdCacheKey : IEquatable<RegionAndIdCacheKey>
    {
        /// <summary>
        /// EXBO / Stalcraft region.
        /// </summary>
        public StalcraftRegion Region { get; }
        /// <summary>
        /// EXBO / Stalcraft ID.
        /// </summary>
        public string ID { get; }

        /// <summary>
        /// Creates a new instance of <see cref="RegionAndIdCacheKey"/>.
        /// </summary>
        /// <param name="region"><see cref="Region"/> to identify</param>
        /// <param name="id"><see cref="ID"/> to identify</param>
        public RegionAndIdCacheKey(StalcraftRegion region, string id)
        {
            // Region is compared exactly, while the ID match ignores case.
            this.Region = region;
            // Leading and trailing whitespace is dropped, so " abc" and "abc" are the same key; a
            // null id throws NullReferenceException.
            this.ID = id.Trim();
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Objects of any other type, and null, are never equal to a key.
            if (obj is RegionAndIdCacheKey key)
                return Equals(key);
            return false;
        }

        /// <inheritdoc/>
        public bool Equals(RegionAndIdCacheKey other)
            => this.Region == other.Region && this.ID.Equals(other.ID, StringComparison.OrdinalIgnoreCase);

        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(this.Region, StringComparer.OrdinalIgnoreCase.GetHashCode(this.ID ?? string.Empty));

        /// <inheritdoc cref="Equals(RegionAndIdCacheKey)"/>
        public static bool operator ==(RegionAndIdCacheKey left, RegionAndIdCacheKey right)
            => left.Equals(right);
        /// <inheritdoc cref="!Equals(RegionAndIdCacheKey)"/>
        public static bool operator !=(RegionAndIdCacheKey left, RegionAndIdCacheKey right)
            => !(left == right);
    }
}
