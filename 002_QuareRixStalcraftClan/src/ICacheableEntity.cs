/*
 * Entities that supply their own cache key, untyped or typed as TKey.
 */
namespace QuareRix.StalcraftClan
{
    public interface ICacheableEntity
    {
        object GetCacheKey();
    }

    public interface ICacheableEntity<TKey>
    {
        TKey GetCacheKey();
    }
}
