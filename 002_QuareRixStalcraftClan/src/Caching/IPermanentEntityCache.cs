/*
 * Contract for an in-memory entity cache keyed by TKey, with single-key lookup, add-or-replace,
 * predicate scans and existence checks, and removal by one key or many. The second interface fixes
 * the key type to object.
 */
using System;
using System.Collections.Generic;
using QuareRix.StalcraftClan.Caching.Services;

namespace QuareRix.StalcraftClan.Caching
{
    public interface IPermanentEntityCache<TKey, TEntity>
    {
        int CachedCount { get; }
        bool TryGet(TKey key, out TEntity result);
        void AddOrReplace(TKey key, TEntity entity);
        IEnumerable<CachedEntity<TKey, TEntity>> Scan(Func<CachedEntity<TKey, TEntity>, bool> predicate);
        void Clear();
        bool Contains(Func<CachedEntity<TKey, TEntity>, bool> predicate);
        void Remove(TKey key);
        void Remove(IEnumerable<TKey> keys);
    }

    /// <summary> Permanent cache keyed by object. </summary>
    public interface IPermanentEntityCache<TEntity> : IPermanentEntityCache<object, TEntity> { }
}
