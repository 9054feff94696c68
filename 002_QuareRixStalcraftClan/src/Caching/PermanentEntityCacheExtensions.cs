/*
 * The same convenience overloads as the expiring cache extensions, for IPermanentEntityCache,
 * whose AddOrReplace takes no expiration. Find goes straight to Scan with no expiry sweep
 * beforehand, and key-less caches (object key) use the entity itself as its key unless it
 * implements ICacheableEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Caching.Services;

namespace QuareRix.StalcraftClan.Caching
{
    // inheritdocs are missing because IEntityCache docs already have comments replacing standard dictionary ones
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    public static class PermanentEntityCacheExtensions
    {
        public static TEntity Get<TKey, TEntity>(this IPermanentEntityCache<TKey, TEntity> cache, TKey key)
        {
            // A miss yields default for TEntity, which can't be told apart from a stored default
            // value.
            if (!cache.TryGet(key, out TEntity entity))
                return default;
            return entity;
        }

        public static void AddOrReplace<TKey, TEntity>(this IPermanentEntityCache<TKey, TEntity> cache, TKey key, TEntity entity)
        {
            cache.AddOrReplace(key, entity);
        }

        public static void AddOrReplace<TKey, TEntity>(this IPermanentEntityCache<TKey, TEntity> cache, TEntity entity)
            where TEntity : ICacheableEntity<TKey>
        {
            cache.AddOrReplace(entity.GetCacheKey(), entity);
        }

        public static IEnumerable<TEntity> Find<TKey, TEntity>(this IPermanentEntityCache<TKey, TEntity> cache, Func<TEntity, bool> predicate)
        {
            // Predicates see only the bare entity; the CachedEntity wrapper, with its key and
            // timestamps, is stripped before matching and again in the results.
            return cache.Scan(e => predicate(e.Entity)).Select(e => e.Entity);
        }

        public static void Remove<TKey, TEntity>(this IPermanentEntityCache<TKey, TEntity> cache, TEntity entity)
            where TEntity : ICacheableEntity<TKey>
        {
            cache.Remove(entity.GetCacheKey());
        }

        public static void RemoveWhere<TKey, TEntity>(this IPermanentEntityCache<TKey, TEntity> cache, Func<TEntity, bool> predicate)
        {
            // Matching keys are collected by Scan first and then removed in a single call to
            // Remove with the key sequence.
            IEnumerable<CachedEntity<TKey, TEntity>> entries = cache.Scan(e => predicate(e.Entity));
            cache.Remove(entries.Select(e => e.Key));
        }

        public static void AddOrReplace<TEntity>(this IPermanentEntityCache<object, TEntity> cache, TEntity entity)
        {
            // Without ICacheableEntity the entity is its own key, so a later lookup needs an equal
            // entity rather than a separate key.
            object key = entity;
            if (entity is ICacheableEntity cacheable)
                key = cacheable.GetCacheKey();
            cache.AddOrReplace(key, entity);
        }

        public static IEnumerable<TEntity> Find<TEntity>(this IPermanentEntityCache<object, TEntity> cache, Func<TEntity, bool> predicate)
        {
            return cache.Scan(e => predicate(e.Entity)).Select(e => e.Entity);
        }

        public static void Remove<TEntity>(this IPermanentEntityCache<object, TEntity> cache, TEntity entity)
            where TEntity : ICacheableEntity
        {
            cache.Remove(entity.GetCacheKey());
        }
    }
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}
