using System;
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Globalization.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Provides extension methods related to setting up internationalization for StalcraftClan.
    /// </summary>
    public static class GlobalizationServiceCollectionExtensions
    {
        /// <summary>
        /// Adds services related to internationalization (global cultures).
        /// </summary>
        /// <param name="services">Service collection to configure</param>
        /// <returns>Input <paramref name="services"/></returns>
        /// <exception cref="ArgumentNullException"><paramref name="services"/> is <c>null</c></exception>
        public static IServiceCollection AddGlobalization(this IServiceCollection services)
        {
            // Null is rejected at once, so a missing collection fails here and not at first use.
            if (services == null)
                throw new ArgumentNullException(nameof(services));
            // TryAdd keeps any formatter registered earlier; transient lifetime gives a fresh
            // formatter on each resolve.
            services.TryAddTransient<ITimestampFormatter, TimestampFormatter>();
            services.TryAddTransient<ITimePeriodFormatter, TimePeriodFormatter>();
            return services;
        }
    }
}
