/*
 * Registers the client preference providers, the cookie consent and cookie services, and the
 * culture-region utility.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.UI.Utilities.ClientPreferences.Services;
using QuareRix.StalcraftClan.UI.Utilities.Services;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Utilities.ClientPreferences.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ClientPreferencesServiceCollectionExtensions
    {
        public static IServiceCollection AddClientPreferencesFrontend(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // Open-generic fallback that serves IClientPreferencesProvider for any preference type
            // without its own registration.
            services.TryAddScoped(typeof(IClientPreferencesProvider<>), typeof(ClientClientPreferencesProvider<>));
            // Plain AddScoped: this closed registration is used for RegionPreferences instead of
            // the open-generic fallback.
            services.AddScoped<IClientPreferencesProvider<RegionPreferences>, ClientRegionPreferencesProvider>();

            services.AddScoped<ICookieConsentProvider, ClientCookieConsentProvider>();
            // Resolves to the same scoped ICookieConsentProvider instance, so both interfaces act
            // on one consent state.
            services.AddScoped<IClientPreferencesProvider<CookieConsentPreferences>>(provider =>
                provider.GetRequiredService<ICookieConsentProvider>());

            services.TryAddTransient<ICookieProvider, ClientCookieProvider>();

            // utilities
            services.TryAddTransient<ICultureRegionProvider, CultureRegionProvider>();

            return services;
        }
    }
}
