using System;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Provides extension methods for <see cref="IServiceCollection"/>
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds a service of the type specified in <typeparamref name="TService"/> as a hosted singleton.
        /// Can be used to register a service as both singleton and hosted service.
        /// </summary>
        /// <typeparam name="TService">Type or interface to register</typeparam>
        /// <typeparam name="TImplementation">Implementing type</typeparam>
        /// <param name="services">Service collection</param>
        /// <returns>Service collection</returns>
        public static IServiceCollection TryAddHostedSingleton<TService, TImplementation>(this IServiceCollection services)
            where TService : class
            where TImplementation : class, TService, IHostedService
        {
            // TryAdd keeps an existing TService registration; if it points at another type, the
            // cast below throws when hosted services start.
            services.TryAddSingleton<TService, TImplementation>();
            // The hosted service resolves through TService, so the host and the DI consumers share
            // one singleton instance.
            services.AddHostedService(s => (TImplementation)s.GetRequiredService<TService>());
            return services;
        }
    }
}
