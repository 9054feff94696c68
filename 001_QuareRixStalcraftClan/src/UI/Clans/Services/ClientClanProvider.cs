/*
 * Serves clan data and clan administration for the UI over the injected IApiClient. Two caches sit
 * in front of the clan lookups, one keyed by clan ID and one by region and tag, each with a
 * default expiration of 2.5 minutes. Every fetched or updated clan is written through the
 * CacheClan overloads into both caches, so a clan loaded by tag can later be found by ID and the
 * other way round. Settings responses aren't cached; instead, the ResourceVersion they return is
 * copied onto the cached ClanInfo. Searches, members, summaries and view resets go straight to the
 * API.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Caching;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.UI.Utilities.API;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Clans.Services
{
    public sealed class ClientClanProvider : IClanProvider
    {
        private readonly IApiClient _client;
        /// <summary>
        /// The two caches are kept in step by the CacheClan overloads. Only the two GetClanAsync
        /// lookups read from them.
        /// </summary>
        private readonly IEntityCache<Guid, ClanInfo> _cachedClansByID;
        private readonly IEntityCache<ClanRegionAndTag, ClanInfo> _cachedClansByRegionTag;

        public ClientClanProvider(IApiClient client, IEntityCache<Guid, ClanInfo> cachedClansByID,
            IEntityCache<ClanRegionAndTag, ClanInfo> cachedClansByRegionTag)
        {
            this._client = client;
            this._cachedClansByID = cachedClansByID;
            this._cachedClansByRegionTag = cachedClansByRegionTag;

            // explicitly set default expirations for UI caches
            this._cachedClansByID.DefaultExpiration = new TimeSpanEntityExpiration(TimeSpan.FromMinutes(2.5));
            this._cachedClansByRegionTag.DefaultExpiration = new TimeSpanEntityExpiration(TimeSpan.FromMinutes(2.5));
        }

        /// <summary>
        /// A cache hit returns at once, so no view is recorded even when addView is true. Only a
        /// miss calls clans/{id}, adding ?view=true when asked.
        /// </summary>
        public async Task<ClanInfo> GetClanAsync(Guid id, bool addView, CancellationToken cancellationToken = default)
        {
            if (this._cachedClansByID.TryGet(id, out ClanInfo clan))
                return clan;
            string url = $"clans/{id}";
            if (addView)
                url += "?view=true";

            // Whatever the API returns, including null, is cached under the requested id.
            clan = await this._client.GetJsonAsync<ClanInfo>(url, cancellationToken);
            this.CacheClan(id, clan);
            return clan;
        }

        /// <summary>
        /// The URL uses the trimmed tag, so a tag passed as ' ABC ' is requested as ABC. The cache
        /// key is built from the tag as passed.
        /// </summary>
        public async Task<ClanInfo> GetClanAsync(StalcraftRegion region, string tag, bool addView, CancellationToken cancellationToken = default)
        {
            ClanRegionAndTag key = new ClanRegionAndTag(region, tag);
            if (this._cachedClansByRegionTag.TryGet(key, out ClanInfo clan))
                return clan;
            string url = $"clans/{region.ToUrlValue()}/{tag.Trim()}";
            if (addView)
                url += "?view=true";

            clan = await this._client.GetJsonAsync<ClanInfo>(url, cancellationToken);
            // Caching by region and tag also stores a non-null clan in the by-ID cache.
            this.CacheClan(key, clan);
            return clan;
        }

        public Task<ClanSettingsInfo> GetClanSettingsAsync(Guid id, CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<ClanSettingsInfo>($"clans/{id}/settings", cancellationToken);

        public async Task<ClanSettingsInfo> EditClanRankPermissionsAsync(Guid id, EditClanRankPermissionsRequest request, CancellationToken cancellationToken = default)
        {
            // The permissions edit is a PUT. Only the ResourceVersion from the response is carried
            // over into the cached clan below.
            ClanSettingsInfo settings = await this._client.PutJsonAsync<ClanSettingsInfo>($"clans/{id}/settings/permissions", request, cancellationToken).ConfigureAwait(false);
            // The settings' ID is looked up in the by-ID cache. If a clan is found there, its
            // ResourceVersion is overwritten with the one the server just returned.
            this.ReplaceResourceVersion(settings, settings.ResourceVersion);
            return settings;
        }

        public async Task<ClanSettingsInfo> AddClanBanAsync(Guid id, AddClanBanRequest request, CancellationToken cancellationToken = default)
        {
            // As with the permissions edit, adding a ban refreshes only the cached ResourceVersion
            // and leaves the rest of the cached clan as it was.
            ClanSettingsInfo settings = await this._client.PostJsonAsync<ClanSettingsInfo>($"clans/{id}/settings/bans", request, cancellationToken).ConfigureAwait(false);
            this.ReplaceResourceVersion(settings, settings.ResourceVersion);
            return settings;
        }

        public async Task<ClanSettingsInfo> RemoveClanBanAsync(Guid clanID, Guid banID, RemoveClanBanRequest request, CancellationToken cancellationToken = default)
        {
            // Ban removal sends a request body with the DELETE and updates the cached
            // ResourceVersion the same way.
            ClanSettingsInfo settings = await this._client.DeleteJsonAsync<ClanSettingsInfo>($"clans/{clanID}/settings/bans/{banID}", request, cancellationToken).ConfigureAwait(false);
            this.ReplaceResourceVersion(settings, settings.ResourceVersion);
            return settings;
        }

        public Task<IEnumerable<ClanMembershipInfo>> GetClanMembersAsync(StalcraftRegion region, Guid id, CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<IEnumerable<ClanMembershipInfo>>($"clans/{region.ToUrlValue()}/{id}/members", cancellationToken);

        public Task<PaginatedResults<ClanInfo>> FindPublicClansAsync(ClanSearchFilter filter, CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<PaginatedResults<ClanInfo>>(GetUrlWithQueryFilter("clans", filter), cancellationToken);
        public Task<PaginatedResults<ClanInfo>> FindCurrentUserClansAsync(ClanSearchFilter filter, CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<PaginatedResults<ClanInfo>>(GetUrlWithQueryFilter("clans/current-user", filter), cancellationToken);

        /// <summary>
        /// Appends '?' and the filter's query only when there is one. A null filter or a blank
        /// query leaves the route bare, so it becomes clans rather than clans?.
        /// </summary>
        private static string GetUrlWithQueryFilter(string url, ClanSearchFilter filter)
        {
            string queryString = filter?.ToQueryString();
            if (!String.IsNullOrWhiteSpace(queryString))
                url += $"?{queryString}";
            return url;
        }

        public async Task<ClanInfo> UpdateClanAsync(Guid id, ClanEditRequest request, CancellationToken cancellationToken = default)
        {
            // The clan returned by the server, not the request, is what gets cached.
            ClanInfo info = await this._client.PutJsonAsync<ClanInfo>($"clans/{id}", request, cancellationToken);
            // only update in cache after it was successfully updated on the backend
            CacheClan(id, info);
            return info;
        }

        public Task<ClansSummary> GetClansSummaryAsync(CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<ClansSummary>("clans/summary", cancellationToken);

        /// <summary>
        /// The by-ID entry is always written, even with null. The region-tag entry is written only
        /// for a non-null clan, keyed from the clan itself.
        /// </summary>
        private void CacheClan(Guid id, ClanInfo clan)
        {
            // if clan is nullable, intentionally overwrite cached entry even if null, to delist it from cache
            this._cachedClansByID.AddOrReplace(id, clan);
            if (clan != null)
                this._cachedClansByRegionTag.AddOrReplace(clan);
        }

        /// <summary>
        /// This mirrors the ID overload. The region-tag entry is written for any non-empty key, and
        /// the by-ID entry only for a non-null clan.
        /// </summary>
        private void CacheClan(ClanRegionAndTag key, ClanInfo clan)
        {
            // if clan is nullable and key was provided, intentionally overwrite cached entry even if null, to delist it from cache
            if (key != ClanRegionAndTag.Empty)
                this._cachedClansByRegionTag.AddOrReplace(key, clan);
            if (clan != null)
                this._cachedClansByID.AddOrReplace(clan);
        }

        /// <summary>
        /// Changes the cached clan in place and then writes it back through CacheClan, so both
        /// caches hold the updated object. If the clan isn't cached, nothing is stored.
        /// </summary>
        private void ReplaceResourceVersion(IIdentifiable clan, Guid resourceVersion)
        {
            if (clan == null)
                return;
            if (_cachedClansByID.TryGet(clan.ID, out ClanInfo cachedInfo))
            {
                cachedInfo.ResourceVersion = resourceVersion;
                this.CacheClan(clan.ID, cachedInfo);
            }
        }

        /// <summary>
        /// Resets the clan's views on the server only. Any cached ClanInfo is left as it was.
        /// </summary>
        public Task ResetClanViewsAsync(Guid id, CancellationToken cancellationToken = default)
            => this._client.DeleteJsonAsync<object>($"clans/popular/{id}", cancellationToken: cancellationToken);
    }
}
