using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Clans
{
#pragma warning disable S1210 // "Equals" and the comparison operators should be overridden when implementing "IComparable"
#pragma warning disable S1206 // "Equals(Object)" and "GetHashCode()" should be overridden in pairs

    /// <summary>
    /// Represents region and tag of <see cref="ILinkableClan"/>.
    /// </summary>
    public readonly partial struct ClanRegionAndTag : IEquatable<ClanRegionAndTag>
    {
        /// <summary>
        /// Empty <see cref="ClanRegionAndTag"/>.
        /// </summary>
        public static readonly ClanRegionAndTag Empty = new ClanRegionAndTag();
        /// <summary>
        /// Server region of the clan.
        /// </summary>
        [JsonProperty("region")]
        public StalcraftRegion Region { get; }
        /// <summary>
        /// Unique tag of the clan. Can contain lowercase letters, uppercase letters, digits and underscores (<c>_</c>).
        /// </summary>
        [JsonProperty("tag")]
        public string Tag { get; }

        /// <summary>
        /// Initializes new instance of <see cref="ClanRegionAndTag"/>.
        /// </summary>
        /// <param name="region">Server region of the clan.</param>
        /// <param name="tag">Unique tag of the clan.</param>
        [JsonConstructor]
        public ClanRegionAndTag(StalcraftRegion region, string tag)
        {
            this.Region = region;
            this.Tag = tag;
        }

        /// <summary>
        /// Initializes new instance of <see cref="ClanRegionAndTag"/> from a <see cref="ILinkableClan"/>.
        /// </summary>
        /// <param name="clan">Clan to construct new object from.</param>
        public static ClanRegionAndTag FromClan(ILinkableClan clan)
        {
            // Copies the region and tag, so later changes to the clan do not affect this value.
            return new ClanRegionAndTag(clan.Region, clan.Tag);
        }

        /// <summary>
        /// Compares this object to another for equality.
        /// </summary>
        /// <param name="obj">Other object to check against.</param>
        /// <returns><c>true</c> if objects are equal, otherwise <c>false</c>.</returns>
        public override bool Equals(object? obj)
        {
            if (obj is ClanRegionAndTag clanrt)
                return Equals(clanrt);
            return false;
        }
        /// <summary>
        /// Compares this object to another for equality.
        /// </summary>
        /// <param name="other">Other object to check against.</param>
        /// <returns><c>true</c> if objects are equal, otherwise <c>false</c>.</returns>
        public bool Equals(ClanRegionAndTag other)
        {
            // The tag comparison is ordinal and case-sensitive, so "Abc" and "abc" are treated as
            // different clans. Empty has a null Tag, which equals only another null Tag.
            return this.Region == other.Region && this.Tag == other.Tag;
        }
        /// <summary>
        /// Gets this object's hash code.
        /// </summary>
        /// <returns>This object's hashcode.</returns>
        public override int GetHashCode()
        {
            // Built from the same two fields as Equals, so equal values give equal hashes.
            return HashCode.Combine(this.Region, this.Tag);
        }

        /// <summary>
        /// Compares first object to another for equality.
        /// </summary>
        /// <param name="left">First object to compare.</param>
        /// <param name="right">Other object to check against.</param>
        /// <returns><c>true</c> if objects are equal, otherwise <c>false</c>.</returns>
        public static bool operator ==(ClanRegionAndTag left, ClanRegionAndTag right)
        {
            return left.Equals(right);
        }
        /// <summary>
        /// Compares first object to another for difference.
        /// </summary>
        /// <param name="left">First object to compare.</param>
        /// <param name="right">Other object to check against.</param>
        /// <returns><c>true</c> if objects are not equal, otherwise <c>false</c>.</returns>
        public static bool operator !=(ClanRegionAndTag left, ClanRegionAndTag right)
        {
            // Defined through == so the two operators always stay consistent.
            return !(left == right);
        }
    }
#pragma warning restore S1206 // "Equals(Object)" and "GetHashCode()" should be overridden in pairs
#pragma warning restore S1210 // "Equals" and the comparison operators should be overridden when implementing "IComparable"
}
