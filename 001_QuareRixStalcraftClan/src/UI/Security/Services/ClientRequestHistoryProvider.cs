/*
 * Client-side provider that searches request history by sending a GET to admin/request-history,
 * with the filter appended as a query string.
 */
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities.API;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Security.Services;

public sealed class ClientRequestHistoryProvider : IRequestHistoryProvider
{
    private readonly IApiClient _client;

    public ClientRequestHistoryProvider(IApiClient client)
    {
        _client = client;
    }

    public Task<PaginatedResults<RequestHistoryEntryInfo>> FindAsync(RequestHistorySearchFilter filter, CancellationToken cancellationToken = default)
        => _client.GetJsonAsync<PaginatedResults<RequestHistoryEntryInfo>>(GetUrlWithQueryFilter("admin/request-history", filter), cancellationToken);

    private static string GetUrlWithQueryFilter(string url, RequestHistorySearchFilter filter)
    {
        // A null filter, or one whose query string is blank, leaves the URL unchanged; for
        // example, a query of a=1 produces admin/request-history?a=1.
        string query = filter?.ToQueryString();
        if (!string.IsNullOrWhiteSpace(query))
            return url + "?" + query;
        return url;
    }
}
