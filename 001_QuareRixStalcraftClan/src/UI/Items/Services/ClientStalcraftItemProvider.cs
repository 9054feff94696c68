/*
 * Loads Stalcraft item data on the client from a GitHub-hosted API and maps it to item info
 * objects. Each public call first converts the region with ToGithubApiRegion. It then gets that
 * region's item listing through a cached, lock-guarded download, fetches the per-item data and
 * combines the listing entry and the data into a StalcraftItemInfo. Listings are kept in one cache
 * keyed by region, and single items in another keyed by region and ID. Lookups that find an entry
 * in those caches return it without a request.
 */
using System.Net;
using Microsoft.Extensions.Options;
using QuareRix.StalcraftClan.Caching;
using QuareRix.StalcraftClan.Items;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.UI.Items.Services
{
    public sealed class ClientStalcraftItemProvider : IStalcraftItemProvider
    {
        private readonly IStalcraftGithubApiHttpClient _client;
        private readonly IPermanentEntityCache<StalcraftRegion, IEnumerable<StalcraftApiItemListing>> _listingCache;
        private readonly IPermanentEntityCache<RegionAndIdCacheKey, StalcraftItemInfo> _itemCache;
        /// <summary>
        /// One lock is shared by every region, so concurrent listing downloads for different
        /// regions also wait on each other.
        /// </summary>
        private readonly QuareRix.Utilities.ILockProvider _lock;
        private readonly IOptions<StalcraftApiOptions> _apiOptions;

        public ClientStalcraftItemProvider(IStalcraftGithubApiHttpClient client, IPermanentEntityCache<StalcraftRegion, IEnumerable<StalcraftApiItemListing>> listingCache,
            QuareRix.Utilities.ILockProvider<ClientStalcraftItemProvider> lockProvider, IOptions<StalcraftApiOptions> apiOptions,
            IPermanentEntityCache<RegionAndIdCacheKey, StalcraftItemInfo> itemCache)
        {
            this._client = client;
            this._listingCache = listingCache;
            this._lock = lockProvider;
            this._apiOptions = apiOptions;
            this._itemCache = itemCache;
        }

        /// <summary>
        /// Items whose data download returns 404 are left out, so the result can be shorter than
        /// the listing.
        /// </summary>
        public async Task<IEnumerable<StalcraftItemInfo>> GetAllAsync(StalcraftRegion region, CancellationToken cancellationToken = default)
        {
            region = region.ToGithubApiRegion();
            // get item listing
            IEnumerable<StalcraftApiItemListing> listing = await DownloadListingAsync(region, cancellationToken).ConfigureAwait(false);
            // download item data for each item in the listing. Discard 404 - those can happen even in "latest" version
            IEnumerable<Task<StalcraftApiItem?>> itemsTasks = listing.Select(i => DownloadItemAsync(region, i, cancellationToken));
            // ToDictionary throws if the listing has two entries with the same ID. The map pairs
            // each downloaded item with its listing entry by ID.
            IDictionary<string, StalcraftApiItemListing> mappedListing = listing.ToDictionary(i => i.ID);
            List<StalcraftItemInfo> results = new List<StalcraftItemInfo>(mappedListing.Count);
            // The downloads run concurrently, and a failure other than 404 surfaces from this
            // await before any results are built.
            await Task.WhenAll(itemsTasks).ConfigureAwait(false);
            foreach (Task<StalcraftApiItem?> fetchTask in itemsTasks)
            {
                StalcraftApiItem? item = await fetchTask;
                if (item == null)
                    continue;
                // The indexer throws if a downloaded item has an ID that is not in the listing.
                // Both arguments are non-null here, so GetItemInfo does not return null on this
                // path.
                results.Add(this.GetItemInfo(region, mappedListing[item.ID], item)!);
            }
            return results;
        }

        /// <summary>
        /// Returns null when the ID is not in the listing or when its data download returns 404.
        /// </summary>
        public async Task<StalcraftItemInfo?> GetAsync(StalcraftRegion region, string id, CancellationToken cancellationToken = default)
        {
            region = region.ToGithubApiRegion();
            RegionAndIdCacheKey key = new RegionAndIdCacheKey(region, id);
            // A cache hit returns without touching the listing or the network.
            if (_itemCache.TryGet(key, out StalcraftItemInfo? result))
                return result;

            // get item listing
            IEnumerable<StalcraftApiItemListing> listing = await DownloadListingAsync(region, cancellationToken).ConfigureAwait(false);
            StalcraftApiItemListing? itemFromListing = listing.FirstOrDefault(i => i.ID == id);
            // get item data. Return null on 404 - the item might be outdated
            StalcraftApiItem? item = await DownloadItemAsync(region, itemFromListing, cancellationToken).ConfigureAwait(false);
            result = GetItemInfo(region, itemFromListing, item);
            // The result is stored even when it is null.
            _itemCache.AddOrReplace(key, result);
            return result;
        }

        /// <summary>
        /// Returns the cached listing for the region when present. Otherwise one caller at a time
        /// downloads it and stores it.
        /// </summary>
        private async ValueTask<IEnumerable<StalcraftApiItemListing>> DownloadListingAsync(StalcraftRegion region, CancellationToken cancellationToken)
        {
            if (_listingCache.TryGet(region, out IEnumerable<StalcraftApiItemListing>? result))
                return result;

            await _lock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                // double-checked locking. If it's in cache after the lock, exit.
                if (_listingCache.TryGet(region, out result))
                    return result;
                // get listing and save it to cache
                result = await _client.GetItemListingAsync(region, cancellationToken).ConfigureAwait(false);
                // The sequence is materialized so the cached value is a concrete array, and later
                // readers do not re-run any deferred enumeration of the client result.
                result = result.ToArray();
                _listingCache.AddOrReplace(region, result);
                return result;
            }
            finally
            {
                // The lock is released in finally so a failed or cancelled download does not leave
                // it held and block later callers.
                _lock.Release();
            }
        }

        /// <summary>
        /// A null listing entry gives null without a request, which is how GetAsync handles an ID
        /// missing from the listing.
        /// </summary>
        private async Task<StalcraftApiItem?> DownloadItemAsync(StalcraftRegion region, StalcraftApiItemListing? listingItem, CancellationToken cancellationToken)
        {
            if (listingItem == null)
                return null;
            StalcraftApiItem? item;
            try
            {
                item = await _client.GetItemDataAsync(region, listingItem, cancellationToken).ConfigureAwait(false);
            }
            catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
            {
                item = null;
            }
            return item;
        }

        /// <summary>
        /// Returns null if either part is missing. IconURL joins the base URL, a folder chosen from
        /// the region and the listing's icon path with no separator added. For example, base B/,
        /// region RU and icon path /a.png give B/ru/a.png; every other region uses global instead
        /// of ru.
        /// </summary>
        private StalcraftItemInfo? GetItemInfo(StalcraftRegion region, StalcraftApiItemListing? itemFromListing, StalcraftApiItem? itemData)
        {
            if (itemFromListing == null || itemData == null)
                return null;

            return new StalcraftItemInfo(itemData.ID, itemData.Category, new StalcraftClanTranslationInfo(itemData.Name.Lines))
            {
                RankColor = itemData.Color,
                IconURL = _apiOptions.Value.GithubBaseUrl + region switch
                {
                    StalcraftRegion.RU => "ru",
                    _ => "global"
                } + itemFromListing.IconPath,
                BoundState = itemData.BoundState
            };
        }
    }
}
