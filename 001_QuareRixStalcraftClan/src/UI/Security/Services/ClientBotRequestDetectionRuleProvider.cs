/*
 * Client-side provider that reads and saves bot detection settings through the
 * admin/settings/bot-detection endpoint of the shared API client.
 */
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Security.Services;

public sealed class ClientBotRequestDetectionRuleProvider : IBotRequestDetectionRuleProvider
{
    private readonly IApiClient _client;

    public ClientBotRequestDetectionRuleProvider(IApiClient client)
    {
        _client = client;
    }

    public Task<RequestMatchingSettingsInfo> GetBotDetectionRulesAsync(CancellationToken cancellationToken = default)
        => _client.GetJsonAsync<RequestMatchingSettingsInfo>("admin/settings/bot-detection", cancellationToken);

    /// <summary>
    /// POST returns the settings as the server replies with them; a plain 404 yields the default
    /// value instead of throwing.
    /// </summary>
    public Task<RequestMatchingSettingsInfo> SaveBotDetectionRulesAsync(RequestMatchingSettingsInfo request, CancellationToken cancellationToken = default)
        => _client.PostJsonAsync<RequestMatchingSettingsInfo>("admin/settings/bot-detection", request, cancellationToken);
}
