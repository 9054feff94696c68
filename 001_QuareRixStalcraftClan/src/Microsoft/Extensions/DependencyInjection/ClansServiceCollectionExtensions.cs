/*
 * Registers the client implementations of the clan lookup, statistics, import and settings
 * services, leaving any existing registrations in place.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.UI.Clans.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ClansServiceCollectionExtensions
    {
        public static IServiceCollection AddClansFrontend(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // TryAdd keeps any IClanProvider registered before this call.
            services.TryAddTransient<IClanProvider, ClientClanProvider>();
            services.TryAddTransient<IClansStatisticsProvider, ClientClansStatisticsProvider>();
            services.TryAddTransient<IClansImporter, ClientClansImporter>();
            services.TryAddTransient<IClansSettingsProvider, ClientClansSettingsProvider>();

            return services;
        }
    }
}
