/*
 * Registers the client providers for emission info, emission history, emission notifications and
 * April Fools emission clicks.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.UI.Emissions.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class EmissionsServiceCollectionExtensions
    {
        public static IServiceCollection AddEmissionsFrontend(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // TryAdd: any implementation registered earlier is kept.
            services.TryAddTransient<IEmissionInfoProvider, ClientEmissionInfoProvider>();
            services.TryAddTransient<IEmissionHistoryProvider, ClientEmissionHistoryProvider>();
            services.TryAddTransient<IEmissionNotificationProvider, ClientEmissionNotificationsProvider>();
            services.TryAddTransient<IAprilFoolsEmissionClicksProvider, ClientAprilFoolsEmissionClicksProvider>();

            return services;
        }
    }
}
