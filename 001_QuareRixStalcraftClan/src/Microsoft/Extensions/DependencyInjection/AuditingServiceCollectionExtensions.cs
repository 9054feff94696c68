/*
 * Registers the front-end services for the system event log and for picking the component that
 * shows an event's content.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.UI.Utilities.Auditing;
using QuareRix.StalcraftClan.UI.Utilities.Auditing.Services;
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AuditingServiceCollectionExtensions
    {
        public static IServiceCollection AddAuditingFrontend(this IServiceCollection services)
        {
            ArgumentNullException.ThrowIfNull(services, nameof(services));

            services.TryAddTransient<ISystemEventLogProvider, ClientSystemEventLog>();
            // Scoped, so all consumers within one scope share a single picker instance.
            services.TryAddScoped<ISystemEventContentComponentPicker, SystemEventContentComponentPicker>();

            return services;
        }
    }
}
