/*
 * Registers Discord webhooks for dead time notifications, taking a registration model together
 * with a redirect URL, and returns a summary of the subscriptions held.
 */
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.DeadTime;

public interface IDeadTimeNotificationProvider
{
    /// <exception cref="InvalidDataException">Invalid webhook URL.</exception>
    /// <exception cref="AlreadyExistsException">Webhook has already been registered.</exception>
    Task RegisterDiscordWebhookAsync(DeadTimeDiscordWebhookRegistrationModel subscription, string redirectUrl, CancellationToken cancellationToken = default);
    Task<DeadTimeSubscriptionsSummary> GetSubscriptionsSummaryAsync(CancellationToken cancellationToken = default);
}
