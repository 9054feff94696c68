/*
 * Registers Discord webhooks for emission notifications, taking a registration model together with
 * a redirect URL, and returns a summary of the subscriptions held.
 */
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Emissions;

public interface IEmissionNotificationProvider
{
    /// <exception cref="InvalidDataException">Invalid webhook URL.</exception>
    /// <exception cref="AlreadyExistsException">Webhook has already been registered.</exception>
    Task RegisterDiscordWebhookAsync(EmissionDiscordWebhookRegistrationModel subscription, string redirectUrl, CancellationToken cancellationToken = default);
    Task<EmissionSubscriptionsSummary> GetSubscriptionsSummaryAsync(CancellationToken cancellationToken = default);
}
