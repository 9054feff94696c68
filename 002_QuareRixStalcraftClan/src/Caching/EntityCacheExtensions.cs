/*
 * Convenience overloads over IEntityCache that fill in the default expiration, take keys from
 * entities, and wrap predicates so callers test the bare entity rather than the CachedEntity
 * wrapper. Every overload ends in one of the cache's own calls (TryGet, AddOrReplace, Scan,
 * Contains or Remove), and Find and Contains run ClearExpired first. The overloads on
 * IEntityCache<object, TEntity> serve caches without a natural key type, such as
 * EntityCache<TEntity>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuareRix.StalcraftClan.Caching.Services;

namespace QuareRix.StalcraftClan.Caching
{
    // inheritdocs are missing because IEntityCache docs already have comments replacing standard dictionary ones
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    public static class EntityCacheExtensions
    {
        public static TEntity Get<TKey, TEntity>(this IEntityCache<TKey, TEntity> cache, TKey key)
        {
            // A miss returns default for TEntity, so a miss can't be told from a stored default
            // value; use TryGet when that matters. In EntityCache, TryGet also drops an expired
            // entry and touches a live one.
            if (!cache.TryGet(key, out TEntity entity))
                return default;
            return entity;
        }

        public static void AddOrReplace<TKey, TEntity>(this IEntityCache<TKey, TEntity> cache, TKey key, TEntity entity)
        {
            // The default expiration is read at the moment of the call, so changing it later
            // leaves entries already added on their old expiration.
            cache.AddOrReplace(key, entity, cache.DefaultExpiration);
        }

        public static void AddOrReplace<TKey, TEntity>(this IEntityCache<TKey, TEntity> cache, TEntity entity, ICachedEntityExpiration expiration)
            where TEntity : ICacheableEntity<TKey>
        {
            cache.AddOrReplace(entity.GetCacheKey(), entity, expiration);
        }

        public static void AddOrReplace<TKey, TEntity>(this IEntityCache<TKey, TEntity> cache, TEntity entity)
            where TEntity : ICacheableEntity<TKey>
        {
            // Explicit type arguments route this to the ICacheableEntity<TKey> overload above,
            // which takes the key from GetCacheKey.
            cache.AddOrReplace<TKey, TEntity>(entity, cache.DefaultExpiration);
        }

        public static IEnumerable<TEntity> Find<TKey, TEntity>(this IEntityCache<TKey, TEntity> cache, Func<TEntity, bool> predicate)
        {
            // Expired entries are cleared first because EntityCache's Scan matches every stored
            // entry regardless of expiry; matches are returned without being touched, so sliding
            // expirations are not refreshed by Find.
            cache.ClearExpired();
            return cache.Scan(e => predicate(e.Entity)).Select(e => e.Entity);
        }

        public static void Remove<TKey, TEntity>(this IEntityCache<TKey, TEntity> cache, TEntity entity)
            where TEntity : ICacheableEntity<TKey>
        {
            cache.Remove(entity.GetCacheKey());
        }

        public static void RemoveWhere<TKey, TEntity>(this IEntityCache<TKey, TEntity> cache, Func<TEntity, bool> predicate)
        {
            // In EntityCache, Scan returns a finished array, so removing the matched keys
            // afterwards doesn't change a collection that is still being enumerated.
            IEnumerable<CachedEntity<TKey, TEntity>> entries = cache.Scan(e => predicate(e.Entity));
            cache.Remove(entries.Select(e => e.Key));
        }

        public static bool Contains<TKey, TEntity>(this IEntityCache<TKey, TEntity> cache, Func<TEntity, bool> predicate)
        {
            cache.ClearExpired();
            return cache.Contains(e => predicate(e.Entity));
        }

        public static void AddOrReplace<TEntity>(this IEntityCache<object, TEntity> cache, TEntity entity, ICachedEntityExpiration expiration)
            where TEntity : ICacheableEntity
        {
            cache.AddOrReplace(entity.GetCacheKey(), entity, expiration);
        }

        public static void AddOrReplace<TEntity>(this IEntityCache<object, TEntity> cache, TEntity entity)
        {
            // An entity without a cache key is its own key, so under the default comparer an equal
            // entity replaces the earlier one.
            object key = entity;
            if (entity is ICacheableEntity cacheable)
                key = cacheable.GetCacheKey();
            cache.AddOrReplace(key, entity, cache.DefaultExpiration);
        }

        public static IEnumerable<TEntity> Find<TEntity>(this IEntityCache<object, TEntity> cache, Func<TEntity, bool> predicate)
        {
            cache.ClearExpired();
            return cache.Scan(e => predicate(e.Entity)).Select(e => e.Entity);
        }

        public static void Remove<TEntity>(this IEntityCache<object, TEntity> cache, TEntity entity)
            where TEntity: ICacheableEntity
        {
            cache.Remove(entity.GetCacheKey());
        }

        public static bool Contains<TEntity>(this IEntityCache<object, TEntity> cache, Func<TEntity, bool> predicate)
        {
            cache.ClearExpired();
            return cache.Contains(e => predicate(e.Entity));
        }
    }
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}
