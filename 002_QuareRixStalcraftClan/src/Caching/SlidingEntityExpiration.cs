using System;
using System.Linq;
using QuareRix.StalcraftClan.Caching.Services;

namespace QuareRix.StalcraftClan.Caching
{
    /// <summary> Sliding expiration for cached entities. </summary>
    /// <remarks> The entity will expire after given time period, if not used (such as by calls to TryGet methods). </remarks>
    public readonly struct SlidingEntityExpiration : ICachedEntityExpiration
    {
        /// <summary> Sliding lifetime of the cache entity. </summary>
        /// <remarks> Entity will be removed from the cache if not touched within the lifetime from last usage. </remarks>
        public TimeSpan SlidingLifetime { get; }

        /// <summary> Creates new <see cref="SlidingEntityExpiration"/>. </summary>
        /// <param name="slidingLifetime"> Sliding lifetime for the given entity. </param>
        public SlidingEntityExpiration(TimeSpan slidingLifetime)
        {
            // Zero or negative lifetimes are rejected, since an entry would count as expired right
            // after its last use.
            if (slidingLifetime <= TimeSpan.Zero)
                throw new ArgumentException("Entity lifetime must be a non-zero positive value", nameof(slidingLifetime));
            SlidingLifetime = slidingLifetime;
        }

        /// <inheritdoc/>
        public bool IsExpired<TKey, TValue>(CachedEntity<TKey, TValue> entity)
        {
            // The lifetime counts from the last Touch. Touched at 10:00 with 15 minutes, the entry
            // is expired after 10:15, and each later Touch moves that point. The comparison is
            // strict, so at exactly 10:15 the entry is still live.
            DateTime expirationTime = entity.AccessTimeUtc + this.SlidingLifetime;
            return DateTime.UtcNow > expirationTime;
        }
    }
}
