/*
 * Client-side provider that reads and saves request blocking settings through the
 * admin/settings/request-blocking endpoint of the shared API client.
 */
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Security.Services;

public sealed class ClientRequestBlockRuleProvider : IRequestBlockRuleProvider
{
    private readonly IApiClient _client;

    public ClientRequestBlockRuleProvider(IApiClient client)
    {
        _client = client;
    }

    public Task<RequestMatchingSettingsInfo> GetBlockingRulesAsync(CancellationToken cancellationToken = default)
        => _client.GetJsonAsync<RequestMatchingSettingsInfo>("admin/settings/request-blocking", cancellationToken);

    /// <summary>
    /// POST returns the settings from the server's reply; a plain 404 yields the default value
    /// instead of throwing.
    /// </summary>
    public Task<RequestMatchingSettingsInfo> SaveBlockingRulesAsync(RequestMatchingSettingsInfo request, CancellationToken cancellationToken = default)
        => _client.PostJsonAsync<RequestMatchingSettingsInfo>("admin/settings/request-blocking", request, cancellationToken);
}
