/*
 * Client-side emission history provider that reads history, summary and paged search results from
 * the server API through the shared API client. Writing history is rejected on the client. Search
 * filters are turned into a query string by a private helper before the GET request is sent.
 */
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.UI.Utilities.API;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Emissions.Services
{
    public sealed class ClientEmissionHistoryProvider : IEmissionHistoryProvider
    {
        private readonly IApiClient _client;

        public ClientEmissionHistoryProvider(IApiClient client)
        {
            this._client = client;
        }

        /// <summary>
        /// This always throws, so code running in the browser must not call it to store history.
        /// </summary>
        public Task AddEmissionToHistoryAsync(EmissionInfo emission, CancellationToken cancellationToken = default)
            => throw new PlatformNotSupportedException("Adding to emission history is not supported client-side.");

        public Task<IEnumerable<EmissionInfo>> GetEmissionHistoryAsync(int days, int ignoredDays, CancellationToken cancellationToken = default)
            => _client.GetJsonAsync<IEnumerable<EmissionInfo>>($"emissions/history?days={days}&ignoredDays={ignoredDays}", cancellationToken);

        public Task<EmissionsSummary> GetEmissionsSummaryAsync(CancellationToken cancellationToken = default)
            => _client.GetJsonAsync<EmissionsSummary>($"emissions/summary", cancellationToken);

        public Task<PaginatedResults<EmissionInfo>> GetEmissionHistoryAsync(EmissionSearchFilter filter, CancellationToken cancellationToken = default)
            => _client.GetJsonAsync<PaginatedResults<EmissionInfo>>(GetUrlWithQueryFilter("emissions/search", filter), cancellationToken);

        /// <summary>
        /// A null filter, or one whose query string is blank, leaves the URL bare. Otherwise a
        /// filter query string such as page=2 gives emissions/search?page=2.
        /// </summary>
        private static string GetUrlWithQueryFilter(string url, EmissionSearchFilter filter)
        {
            string? filterString = filter?.ToQueryString();
            if (!string.IsNullOrWhiteSpace(filterString))
                return url + "?" + filterString;
            return url;
        }
    }
}
