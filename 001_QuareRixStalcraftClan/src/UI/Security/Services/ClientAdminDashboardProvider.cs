/*
 * Client-side dashboard provider that fetches dashboard data with a GET to admin/dashboard through
 * the shared API client; a plain 404 yields the default value rather than an exception.
 */
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Security.Services;

public sealed class ClientAdminDashboardProvider : IAdminDashboardProvider
{
    private readonly IApiClient _client;

    public ClientAdminDashboardProvider(IApiClient client)
    {
        _client = client;
    }

    public Task<AdminDashboardInfo> GetAdminDashboardInfoAsync(CancellationToken cancellationToken = default)
        => _client.GetJsonAsync<AdminDashboardInfo>("admin/dashboard", cancellationToken);
}
