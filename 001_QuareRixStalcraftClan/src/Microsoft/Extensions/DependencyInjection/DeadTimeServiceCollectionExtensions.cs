/*
 * Registers the dead-time schedule provider and the client notification provider.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.DeadTime;
using QuareRix.StalcraftClan.DeadTime.Services;
using QuareRix.StalcraftClan.UI.DeadTime.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class DeadTimeServiceCollectionExtensions
    {
        public static IServiceCollection AddDeadTimeFrontend(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // Singleton: a single schedule provider is shared across the application.
            services.TryAddSingleton<IDeadTimeScheduleProvider, DeadTimeScheduleProvider>();
            services.TryAddTransient<IDeadTimeNotificationProvider, ClientDeadTimeNotificationProvider>();

            return services;
        }
    }
}
