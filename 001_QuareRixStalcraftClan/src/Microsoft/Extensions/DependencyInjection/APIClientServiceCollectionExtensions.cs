/*
 * Registers the typed IApiClient HttpClient together with the two message handlers that wrap its
 * requests.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.UI.Utilities.API;
using QuareRix.StalcraftClan.UI.Utilities.API.Handlers;
using QuareRix.StalcraftClan.UI.Utilities.API.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ApiClientServiceCollectionExtensions
    {
        public static IServiceCollection AddApiClient(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // Handlers attached with AddHttpMessageHandler are resolved from the container, so
            // both types must be registered here.
            services.TryAddTransient<UserAgentHttpHandler>();
            services.TryAddTransient<RequestExceptionsHttpHandler>();

            services.AddHttpClient<IApiClient, ApiHttpClient>()
                .AttachHttpHandlers();

            return services;
        }

        private static IHttpClientBuilder AttachHttpHandlers(this IHttpClientBuilder builder)
        {
            // Handlers run in the order they are added, the first being outermost.
            // RequestExceptionsHttpHandler therefore wraps UserAgentHttpHandler and sees its
            // result.
            builder.AddHttpMessageHandler<RequestExceptionsHttpHandler>();
            builder.AddHttpMessageHandler<UserAgentHttpHandler>();

            return builder;
        }
    }
}
