/*
 * Client-side provider for user accounts that maps searching, reading, updating and summary
 * lookups onto GET and PUT calls under the users path of the shared API client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities.API;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Security.Services;

public sealed class ClientUserAccountProvider : IUserAccountProvider
{
    private readonly IApiClient _client;

    public ClientUserAccountProvider(IApiClient client)
    {
        _client = client;
    }

    /// <summary>
    /// This cancellationToken has no default value, unlike the token on the other methods.
    /// </summary>
    public Task<PaginatedResults<UserAccountInfo>> FindAsync(UserAccountSearchFilter filter, CancellationToken cancellationToken)
        => _client.GetJsonAsync<PaginatedResults<UserAccountInfo>>(GetUrlWithQueryFilter("users", filter), cancellationToken);

    /// <summary>
    /// Builds the URL the same way as the request history provider: with a null or blank query the
    /// path stays users, otherwise it becomes users followed by ? and the query.
    /// </summary>
    private static string GetUrlWithQueryFilter(string url, UserAccountSearchFilter filter)
    {
        string query = filter?.ToQueryString();
        if (!string.IsNullOrWhiteSpace(query))
            return url + "?" + query;
        return url;
    }

    /// <summary>
    /// The Guid is formatted with its default hyphenated form, so a plain 404 from this route
    /// returns the default value.
    /// </summary>
    public Task<UserAccountInfo> GetAsync(Guid id, CancellationToken cancellationToken = default)
        => _client.GetJsonAsync<UserAccountInfo>($"users/{id}", cancellationToken);

    /// <summary>
    /// The PUT replies with the account as the server returns it after the update.
    /// </summary>
    public Task<UserAccountInfo> UpdateUserAccountAsync(Guid id, UserAccountUpdateRequest request, CancellationToken cancellationToken = default)
        => _client.PutJsonAsync<UserAccountInfo>($"users/{id}", request, cancellationToken);

    public Task<UserAccountsSummary> GetUsersSummaryAsync(CancellationToken cancellationToken = default)
        => _client.GetJsonAsync<UserAccountsSummary>("users/summary", cancellationToken);
}
