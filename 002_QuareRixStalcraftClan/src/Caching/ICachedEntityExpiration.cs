/*
 * Decides whether a cached key/value entry has passed its expiry.
 */
using QuareRix.StalcraftClan.Caching.Services;

namespace QuareRix.StalcraftClan.Caching
{
    public interface ICachedEntityExpiration
    {
        bool IsExpired<TKey, TValue>(CachedEntity<TKey, TValue> entity);
    }
}
