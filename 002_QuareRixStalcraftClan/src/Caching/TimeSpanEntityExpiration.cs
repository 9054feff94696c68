using System;
using QuareRix.StalcraftClan.Caching.Services;

namespace QuareRix.StalcraftClan.Caching
{
    /// <summary> Expiration for cached entities, after given time since caching. </summary>
    public readonly struct TimeSpanEntityExpiration : ICachedEntityExpiration
    {
        /// <summary> Time span for the cached entity lifetime. </summary>
        public TimeSpan Lifetime { get; }

        /// <summary> Creates new <see cref="TimeSpanEntityExpiration"/>. </summary>
        /// <param name="lifetime"> Lifetime for the given entity. </param>
        public TimeSpanEntityExpiration(TimeSpan lifetime)
        {
            // Zero or negative lifetimes are rejected.
            if (lifetime <= TimeSpan.Zero)
                throw new ArgumentException("Entity lifetime must be a non-zero positive value", nameof(lifetime));
            this.Lifetime = lifetime;
        }

        /// <inheritdoc/>
        public bool IsExpired<TKey, TValue>(CachedEntity<TKey, TValue> entity)
        {
            // The lifetime counts from CachingTimeUtc, so Touch does not extend it. Cached at
            // 10:00 with one hour, the entry is expired after 11:00 however often it is read.
            DateTime expirationTime = entity.CachingTimeUtc + this.Lifetime;
            return DateTime.UtcNow > expirationTime;
        }
    }
}
