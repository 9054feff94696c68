using System;
using System.Collections.Generic;
using QuareRix.StalcraftClan.Caching.Services;

namespace QuareRix.StalcraftClan.Caching
{
    /// <summary>
    /// Cache whose entries expire, each by its own <see cref="ICachedEntityExpiration"/>. Expired
    /// entries count as missing and leave the cache on <see cref="ClearExpired"/>.
    /// </summary>
    public interface IEntityCache<TKey, TEntity>
    {
        /// <summary> Expiration given to entries added without one. </summary>
        ICachedEntityExpiration DefaultExpiration { get; set; }
        /// <summary> Number of entries currently held, expired ones included. </summary>
        int CachedCount { get; }
        /// <summary> Gets a live entry and marks it as accessed. </summary>
        bool TryGet(TKey key, out TEntity result);
        /// <summary> Adds an entry, replacing any entry under the same key. </summary>
        void AddOrReplace(TKey key, TEntity entity, ICachedEntityExpiration expiration);
        /// <summary> Removes every expired entry. </summary>
        void ClearExpired();
        /// <summary> Gets a snapshot of the entries matching the predicate. </summary>
        IEnumerable<CachedEntity<TKey, TEntity>> Scan(Func<CachedEntity<TKey, TEntity>, bool> predicate);
        /// <summary> Removes every entry. </summary>
        void Clear();
        /// <summary> Checks whether any entry matches the predicate. </summary>
        bool Contains(Func<CachedEntity<TKey, TEntity>, bool> predicate);
        /// <summary> Removes the entry under the key, if any. </summary>
        void Remove(TKey key);
        /// <summary> Removes the entries under the keys; missing keys are skipped. </summary>
        void Remove(IEnumerable<TKey> keys);
    }

    /// <summary> Expiring cache keyed by object. </summary>
    public interface IEntityCache<TEntity> : IEntityCache<object, TEntity> { }
}
