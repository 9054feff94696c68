using System;
using System.Linq;

namespace QuareRix.StalcraftClan.Caching.Services
{
    /// <summary> Represents an entity cached in <see cref="EntityCache{TKey, TValue}"/> along with its metadata. </summary>
    /// <typeparam name="TKey"> Type of key used to identify the entity. </typeparam>
    /// <typeparam name="TEntity"> Type of value stored in the cache. </typeparam>
    public sealed class CachedEntity<TKey, TEntity>
    {
        /// <summary> Key identifying the cached item. </summary>
        public TKey Key { get; }
        /// <summary> Entity stored in the cache. </summary>
        public TEntity Entity { get; }
        /// <summary> Time of caching this entity, in UTC. </summary>
        public DateTime CachingTimeUtc { get; }
        /// <summary> Time of last access of this entity, in UTC. </summary>
        public DateTime AccessTimeUtc { get; private set; }
        /// <summary> Expiration logic for this cached entity. </summary>
        public ICachedEntityExpiration Expiration { get; }
        /// <summary> <see langword="true"/> if entity expired, otherwise <see langword="false"/>. </summary>
        public bool IsExpired => Expiration.IsExpired(this);

        /// <summary> Creates new <see cref="CachedEntity{TKey, TEntity}"/>. </summary>
        /// <param name="key"> Key used to identify the cached item. </param>
        /// <param name="entity"> Entity to be cached. </param>
        /// <param name="expiration"> Expiration logic. </param>
        public CachedEntity(TKey key, TEntity entity, ICachedEntityExpiration expiration)
        {
            this.Key = key;
            this.Entity = entity;
            // CachingTimeUtc and AccessTimeUtc come from separate UtcNow reads, so they can differ
            // slightly.
            this.CachingTimeUtc = DateTime.UtcNow;
            this.Expiration = expiration;
            // Touch runs after the other fields are set, so a new entry starts with a last-access
            // time equal to its creation. Sliding expiration counts from there.
            this.Touch();
        }

        /// <summary> Marks the entity as accessed. </summary>
        /// <remarks> Used to update <see cref="AccessTimeUtc"/>, which may affect expiration logic. </remarks>
        public void Touch()
        {
            // Sliding expiration reads this value, so each Touch restarts its countdown.
            // Lifetime-based and absolute expiration ignore it.
            this.AccessTimeUtc = DateTime.UtcNow;
        }

        /// <summary> Defines implicit cast from <see cref="CachedEntity{TKey, TEntity}"/> to <typeparamref name="TEntity"/>. </summary>
        /// <remarks> Should only be used with single-time or throwaway usages. Otherwise, entry expiration times may be inaccurately represented. </remarks>
        /// <param name="cached"> Cached entity to cast. </param>
        /// <returns> Entity stored in the cache. </returns>
        public static implicit operator TEntity(CachedEntity<TKey, TEntity> cached)
        {
            // A null entry converts to default, so a failed lookup yields null or default instead
            // of throwing. The cast does not call Touch.
            if (cached == null)
                return default;
            return cached.Entity;
        }
    }
}
