/*
 * Client-side dead-time notification provider that forwards each call to the server API through
 * the shared API client. It either posts a Discord webhook registration or fetches the
 * subscription summary as JSON.
 */
using QuareRix.StalcraftClan.DeadTime;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.DeadTime.Services
{
    public sealed class ClientDeadTimeNotificationProvider : IDeadTimeNotificationProvider
    {
        private readonly IApiClient _client;

        public ClientDeadTimeNotificationProvider(IApiClient client)
        {
            this._client = client;
        }

        /// <summary>
        /// The registration model is sent as the JSON body and the redirect URL goes in the query
        /// string. The response is not returned to the caller.
        /// </summary>
        public Task RegisterDiscordWebhookAsync(DeadTimeDiscordWebhookRegistrationModel subscription, string redirectUrl, CancellationToken cancellationToken = default)
            => _client.PostJsonAsync<HttpResponseMessage>("dead-time/notifications/discord-webhook?redirectUrl=" + redirectUrl, 
                subscription, cancellationToken);

        public Task<DeadTimeSubscriptionsSummary> GetSubscriptionsSummaryAsync(CancellationToken cancellationToken = default)
            => _client.GetJsonAsync<DeadTimeSubscriptionsSummary>($"dead-time/notifications/summary", cancellationToken);
    }
}
