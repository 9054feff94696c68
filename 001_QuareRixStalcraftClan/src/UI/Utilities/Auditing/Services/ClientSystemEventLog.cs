/*
 * Fetches a page of system audit events from the server API. It sends a JSON GET to the
 * audit/system-events endpoint, with the search filter encoded as a query string.
 */
using QuareRix.StalcraftClan.UI.Utilities.API;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace QuareRix.StalcraftClan.UI.Utilities.Auditing.Services
{
    public sealed class ClientSystemEventLog : ISystemEventLogProvider
    {
        private readonly IApiClient _client;

        public ClientSystemEventLog(IApiClient client)
        {
            _client = client;
        }

        public Task<PaginatedResults<SystemEventInfoBase>> FindAsync(SystemEventSearchFilter filter, CancellationToken cancellationToken = default)
            => _client.GetJsonAsync<PaginatedResults<SystemEventInfoBase>>(GetUrlWithQueryFilter("audit/system-events", filter), cancellationToken);

        /// <summary>
        /// A null filter, or one whose query string is empty or whitespace, yields the bare URL
        /// with no dangling question mark; otherwise the result is url?query.
        /// </summary>
        private static string GetUrlWithQueryFilter(string url, SystemEventSearchFilter filter)
        {
            string queryString = filter?.ToQueryString();
            if (!string.IsNullOrWhiteSpace(queryString))
                return $"{url}?{queryString}";
            return url;
        }
    }
}
