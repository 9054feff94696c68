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
}
