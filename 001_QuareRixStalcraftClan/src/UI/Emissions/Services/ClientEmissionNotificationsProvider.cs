/*
 * Client-side emission notification provider that works like the dead-time one. It posts a Discord
 * webhook registration with the redirect URL in the query string, and it reads the emission
 * subscription summary; both calls go through the shared API client.
 */
using System.Net.Http.Json;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Emissions.Services
{
    public sealed class ClientEmissionNotificationsProvider : IEmissionNotificationProvider
    {
        private readonly IApiClient _client;

        public ClientEmissionNotificationsProvider(IApiClient client)
        {
            this._client = client;
        }

        public Task RegisterDiscordWebhookAsync(EmissionDiscordWebhookRegistrationModel subscription, string redirectUrl, CancellationToken cancellationToken = default)
            => _client.PostJsonAsync<HttpResponseMessage>("emissions/notifications/discord-webhook?redirectUrl=" + redirectUrl, 
                subscription, cancellationToken);

        public Task<EmissionSubscriptionsSummary> GetSubscriptionsSummaryAsync(CancellationToken cancellationToken = default)
            => _client.GetJsonAsync<EmissionSubscriptionsSummary>($"emissions/notifications/summary", cancellationToken);
    }
}
