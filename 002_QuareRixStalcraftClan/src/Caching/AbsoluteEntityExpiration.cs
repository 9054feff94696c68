using System;
using QuareRix.StalcraftClan.Caching.Services;

namespace QuareRix.StalcraftClan.Caching
{
    /// <summary> Absolute expiration for cached entities. </summary>
    /// <remarks> The entity will expire after given time, regardless of its usage. </remarks>
    public struct AbsoluteEntityExpiration : ICachedEntityExpiration
    {
        /// <summary> Time at which the entity will expire. </summary>
        public DateTime ExpirationTime { get; }

        /// <summary> Creates new <see cref="AbsoluteEntityExpiration"/>. </summary>
        /// <param name="expirationTime"> Time at which the entity will expire; converted to UTC. </param>
        public AbsoluteEntityExpiration(DateTime expirationTime)
        {
            // The value is stored as UTC so the comparison with DateTime.UtcNow holds.
            // ToUniversalTime treats a value of Unspecified kind as local time.
            this.ExpirationTime = expirationTime.ToUniversalTime();
        }

        /// <inheritdoc/>
        public bool IsExpired<TKey, TValue>(CachedEntity<TKey, TValue> entity)
            => DateTime.UtcNow > this.ExpirationTime;
    }
}
