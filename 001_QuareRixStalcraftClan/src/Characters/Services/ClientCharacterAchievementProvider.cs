/*
 * Serves character achievements from an in-memory cache that is filled one region at a time by
 * downloading that region's whole achievement list through the API client. Each lookup first
 * checks whether the cache still holds unexpired entries for the requested region. If it holds
 * none, the lookup waits on the lock, checks again, and reloads the region. Cache keys always use
 * the region after ToGithubApiRegion, so the loading path and the lookup path build the same keys.
 */
using Microsoft.Extensions.Logging;
using QuareRix.StalcraftClan.Caching;
using QuareRix.StalcraftClan.Caching.Services;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.Characters.Services
{
    public sealed class ClientCharacterAchievementProvider : ICharacterAchievementProvider
    {
        private readonly IEntityCache<RegionAndIdCacheKey, StalcraftApiAchievement> _cache;
        private readonly IStalcraftGithubApiHttpClient _client;
        private readonly ILogger _log;
        private readonly ILockProvider _lock;

        public ClientCharacterAchievementProvider(
            IEntityCache<RegionAndIdCacheKey, StalcraftApiAchievement> cache,
            IStalcraftGithubApiHttpClient client,
            ILogger<ClientCharacterAchievementProvider> log,
            ILockProvider<ClientCharacterAchievementProvider> lockProvider)
        {
            this._cache = cache;
            this._client = client;
            this._log = log;
            this._lock = lockProvider;

            // Sets a six-hour default expiration on the shared cache. Once a region's entries have
            // all been cleared as expired, the next lookup downloads that region again.
            this._cache.DefaultExpiration = new TimeSpanEntityExpiration(TimeSpan.FromHours(6));
        }

        public async Task<ICharacterAchievement?> GetAchievementAsync(string id, StalcraftRegion region, CancellationToken cancellationToken = default)
        {
            await this.EnsureAchievementsLoadedAsync(region, cancellationToken);

            // Converts the region the same way the loader does, so this key matches the keys
            // stored in EnsureAchievementsLoadedAsync.
            RegionAndIdCacheKey key = new(region.ToGithubApiRegion(), id);
            return this._cache.Get(key);
        }

        private async Task EnsureAchievementsLoadedAsync(StalcraftRegion region, CancellationToken cancellationToken)
        {
            // Cheap check without the lock, so a region that is already loaded does not wait on
            // other callers.
            if (this.IsCachePopulated(region))
                return;

            await this._lock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                // Checks again under the lock: a caller that was waiting while another caller
                // loaded the same region returns here and does not download it a second time.
                if (this.IsCachePopulated(region))
                    return;

                // The converted region is used for the log messages and for the stored keys.
                region = region.ToGithubApiRegion();

                this._log.LogTrace("Loading achievements from Stalcraft API for region {Region}", region);
                IEnumerable<StalcraftApiAchievement> achievements = await this._client.GetAchievementsAsync(region, cancellationToken)
                    .ConfigureAwait(false);

                this._log.LogTrace("Mapping and caching achievements for region {Region}", region);
                foreach (StalcraftApiAchievement achievement in achievements)
                {
                    RegionAndIdCacheKey key = new(region, achievement.ID);
                    this._cache.AddOrReplace(key, achievement);
                }

                this._log.LogDebug("Loaded {Count} achievements for region {Region}", achievements.Count(), region);
            }
            finally
            {
                // Released in finally, so a failed download or a cancellation does not leave the
                // lock held for later callers.
                this._lock.Release();
            }
        }

        private bool IsCachePopulated(StalcraftRegion region)
        {
            // Expired entries are removed before the Contains check, so stale entries cannot make
            // a region look loaded.
            this._cache.ClearExpired();
            return this._cache.Contains(e => e.Key.Region.Equals(region.ToGithubApiRegion()));
        }
    }
}
