using System.Collections.Concurrent;
using System.Collections.Immutable;

namespace QuareRix.StalcraftClan.Caching.Services
{
    /// <summary> A thread safe cache without key. </summary>
    /// <typeparam name="TEntity"> Type of entity to cache. </typeparam>
    public sealed class EntityCache<TEntity> : EntityCache<object, TEntity>, IEntityCache<TEntity>
    {
        /// <summary> Creates new <see cref="EntityCache{TEntity}"/>. </summary>
        public EntityCache() : base() { }
    }

    /// <summary> A thread safe cache whose entries expire, each by its own expiration. </summary>
    /// <typeparam name="TKey"> Type of the cached entity key. </typeparam>
    /// <typeparam name="TEntity"> Type of entity to cache. </typeparam>
    public class EntityCache<TKey, TEntity> : IEntityCache<TKey, TEntity>
    {
        private readonly Dictionary<TKey, CachedEntity<TKey, TEntity>> _cachedEntities;

        /// <inheritdoc/>
        public ICachedEntityExpiration DefaultExpiration { get; set; } = DisabledExpiration.Instance;

        /// <inheritdoc/>
        public int CachedCount => this._cachedEntities.Count;

        /// <summary> Creates new <see cref="EntityCache{TKey, TEntity}"/>. </summary>
        public EntityCache() : this(EqualityComparer<TKey>.Default) { }
        /// <summary> Creates new <see cref="EntityCache{TKey, TEntity}"/>. </summary>
        /// <param name="comparer"> Equality comparer to determine key equality. </param>
        public EntityCache(IEqualityComparer<TKey> comparer)
        {
            this._cachedEntities = new Dictionary<TKey, CachedEntity<TKey, TEntity>>(comparer);
        }

        /// <inheritdoc/>
        public bool TryGet(TKey key, out TEntity result)
        {
            result = default;
            lock (this._cachedEntities)
            {
                if (!this._cachedEntities.TryGetValue(key, out CachedEntity<TKey, TEntity> data))
                    return false;
                if (data.IsExpired)
                {
                    this._cachedEntities.Remove(key);
                    return false;
                }
                data.Touch();
                result = data.Entity;
                return true;
            }
        }

        /// <inheritdoc/>
        public void AddOrReplace(TKey key, TEntity entity, ICachedEntityExpiration expiration)
        {
            CachedEntity<TKey, TEntity> cachedData = new CachedEntity<TKey, TEntity>(key, entity, expiration ?? this.DefaultExpiration);
            lock (this._cachedEntities)
                this._cachedEntities[key] = cachedData;
        }

        /// <inheritdoc/>
        public void ClearExpired()
        {
            lock (this._cachedEntities)
            {
                foreach (TKey key in this._cachedEntities.Where(pair => pair.Value.IsExpired).Select(pair => pair.Key).ToArray())
                    this._cachedEntities.Remove(key);
            }
        }

        /// <inheritdoc/>
        public IEnumerable<CachedEntity<TKey, TEntity>> Scan(Func<CachedEntity<TKey, TEntity>, bool> predicate)
        {
            ArgumentNullException.ThrowIfNull(predicate);
            lock (this._cachedEntities)
                return this._cachedEntities.Values.Where(predicate).ToImmutableArray();
        }

        /// <inheritdoc/>
        public void Clear()
        {
            lock (this._cachedEntities)
                this._cachedEntities.Clear();
        }

        /// <inheritdoc/>
        public bool Contains(Func<CachedEntity<TKey, TEntity>, bool> predicate)
        {
            lock (this._cachedEntities)
                return this._cachedEntities.Values.Any(predicate);
        }

        /// <inheritdoc/>
        public void Remove(TKey key)
        {
            lock (this._cachedEntities)
                this._cachedEntities.Remove(key);
        }

        /// <inheritdoc/>
        public void Remove(IEnumerable<TKey> keys)
        {
            lock (this._cachedEntities)
                foreach (TKey key in keys)
                    this._cachedEntities.Remove(key);
        }
    }
}
