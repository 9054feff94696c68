/*
 * Supplies character stat definitions by loading the full set from a JSON file and serving lookups
 * from a permanent in-memory cache. Both cached lookups first run EnsureStatsLoadedAsync, which
 * uses double-checked locking. It makes a cheap check of the cache count, then takes the lock,
 * then checks again, so callers that queued on the lock don't repeat a load that has already
 * filled the cache. The file comes from a CDN URL when the resolver says so; otherwise it is
 * resolved against the app's base URI. Raw API definitions take a separate path that skips the
 * cache.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Caching;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.UI.Characters.Services
{
    public sealed class ClientCharacterStatDefinitionProvider : ICharacterStatDefinitionProvider
    {
        private readonly IHttpClientFactory _clientFactory;
        private readonly IStalcraftGithubApiHttpClient _apiClient;
        private readonly ICdnUrlResolver _cdnUrlResolver;
        private readonly NavigationManager _navigation;
        private readonly ILogger _log;
        private readonly ILockProvider _lock;

        private IPermanentEntityCache<string, CharacterStatDefinition> _allStatsCache;
        /// <summary>
        /// The cache counts as populated once it holds at least one entry. A file with no
        /// definitions leaves this false, so the load runs again on the next call.
        /// </summary>
        private bool CachesPopulated => this._allStatsCache.CachedCount > 0;

        public ClientCharacterStatDefinitionProvider(IHttpClientFactory clientFactory, ICdnUrlResolver cdnUrlResolver, IStalcraftGithubApiHttpClient apiClient,
            NavigationManager navigationManager, ILogger<ClientCharacterStatDefinitionProvider> log, ILockProvider<ClientCharacterStatDefinitionProvider> lockProvider,
            IPermanentEntityCache<string, CharacterStatDefinition> allStatsCache)
        {
            this._clientFactory = clientFactory;
            this._cdnUrlResolver = cdnUrlResolver;
            this._navigation = navigationManager;
            this._log = log;
            this._lock = lockProvider;
            this._allStatsCache = allStatsCache;
            this._apiClient = apiClient;
        }

        /// <summary>
        /// Goes straight to the API client for the Global region. These raw definitions are neither
        /// cached nor mapped.
        /// </summary>
        public Task<IEnumerable<StalcraftApiCharacterStatDefinition>> GetApiCharacterStatDefinitionsAsync(CancellationToken cancellationToken = default)
            => this._apiClient.GetCharacterStatDefinitionsAsync(StalcraftRegion.Global, cancellationToken);

        public async Task<IEnumerable<CharacterStatDefinition>> GetAllStatDefinitionsAsync(CancellationToken cancellationToken = default)
        {
            await EnsureStatsLoadedAsync(cancellationToken).ConfigureAwait(false);
            // The always-true predicate returns every cached definition.
            return this._allStatsCache.Find(_ => true);
        }

        public async Task<CharacterStatDefinition> GetStatDefinitionAsync(string id, CancellationToken cancellationToken = default)
        {
            await EnsureStatsLoadedAsync(cancellationToken).ConfigureAwait(false);
            // The result of TryGet isn't checked. On a miss, the caller gets whatever TryGet
            // leaves in def.
            this._allStatsCache.TryGet(id, out CharacterStatDefinition def);
            return def;
        }

        // force to load stats if they weren't loaded yet
        private async Task EnsureStatsLoadedAsync(CancellationToken cancellationToken)
        {
            // short-circuit if data is already there - no need to wait for lock
            if (this.CachesPopulated)
                return;
            // The lock wait takes the caller's token, so cancellation can end the wait.
            await _lock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                // maybe another request populated the cache while waiting for lock?
                if (this.CachesPopulated)
                    return;

                // ResolveURL may turn this relative path into a CDN address.
                string url = this._cdnUrlResolver.ResolveURL($"/data/character-stat-definitions.json?v=3");
                this._log.LogTrace("Loading character stat definitions from {URL}", url);
                HttpClient client = this._clientFactory.CreateClient();
                // A non-CDN URL stays relative, so the client needs the app's base URI to resolve
                // it.
                if (!this._cdnUrlResolver.ShouldUseCDN(url))
                    client.BaseAddress = new Uri(_navigation.BaseUri);
                IEnumerable<CharacterStatDefinition> allStats = await client.GetJsonAsync<IEnumerable<CharacterStatDefinition>>(url).ConfigureAwait(false);
                this._log.LogTrace("Mapping and caching character stat definitions");
                // Entries are keyed by ID through AddOrReplace, so when an ID appears twice in the
                // file, the later definition is the one kept.
                foreach (CharacterStatDefinition def in allStats)
                    this._allStatsCache.AddOrReplace(def.ID, def);
                this._log.LogDebug("Loaded {Count} character stat definitions", this._allStatsCache.CachedCount);
            }
            finally
            {
                // Releasing in finally means a failed or cancelled load doesn't block later
                // callers. Because the cache stays empty in that case, the next caller retries the
                // load.
                _lock.Release();
            }
        }
    }
}
