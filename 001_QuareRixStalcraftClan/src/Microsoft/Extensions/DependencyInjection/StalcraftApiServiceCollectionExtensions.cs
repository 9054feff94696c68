/*
 * Registers the HTTP client factory, the rate-limit provider and the typed HttpClient for the API.
 */
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.StalcraftAPI.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class StalcraftApiServiceCollectionExtensions
    {
        public static IServiceCollection AddStalcraftApiFrontend(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // Adds the base IHttpClientFactory services that the typed client registration below
            // builds on.
            services.AddHttpClient();
            services.TryAddHostedSingleton<IRateLimitProvider, RateLimitProvider>();
            // Typed client: each resolution gets an HttpClient created by the factory, with its
            // handlers pooled.
            services.AddHttpClient<IStalcraftGithubApiHttpClient, StalcraftGithubApiHttpClient>();

            return services;
        }
    }
}
