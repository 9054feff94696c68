/*
 * Registers the API client and the client item provider used by the item front end.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.Items;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.StalcraftAPI.Services;
using QuareRix.StalcraftClan.UI.Items.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ItemsServiceCollectionExtensions
    {
        public static IServiceCollection AddItemsFrontend(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // TryAdd leaves alone an IStalcraftGithubApiHttpClient that is already registered,
            // such as the typed HttpClient from AddStalcraftApiFrontend.
            services.TryAddTransient<IStalcraftGithubApiHttpClient, StalcraftGithubApiHttpClient>();
            services.TryAddTransient<IStalcraftItemProvider, ClientStalcraftItemProvider>();

            return services;
        }
    }
}
