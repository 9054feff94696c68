using System;
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.Caching;
using QuareRix.StalcraftClan.Caching.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Provides extension methods related to setting up caching for StalcraftClan.
    /// </summary>
    public static class CachingServiceCollectionExtensions
    {
        /// <summary>
        /// Adds in-memory entity cache.
        /// </summary>
        /// <param name="services">Service collection to configure</param>
        /// <returns>Input <paramref name="services"/></returns>
        /// <exception cref="ArgumentNullException"><paramref name="services"/> is <c>null</c></exception>
        public static IServiceCollection AddEntityCaching(this IServiceCollection services)
        {
            // Null is rejected at once, so a missing collection fails here and not at first use.
            if (services == null)
                throw new ArgumentNullException(nameof(services));
            // TryAdd keeps any registration already present, so a custom cache registered earlier
            // wins.
            services.TryAddSingleton(typeof(IEntityCache<,>), typeof(EntityCache<,>));
            services.TryAddSingleton(typeof(IEntityCache<>), typeof(EntityCache<>));
            services.TryAddSingleton(typeof(IPermanentEntityCache<,>), typeof(PermanentEntityCache<,>));
            services.TryAddSingleton(typeof(IPermanentEntityCache<>), typeof(PermanentEntityCache<>));
            return services;
        }
    }
}
