/*
 * Registers ReflectionGuideProvider as the provider of guides.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.Guides;
using QuareRix.StalcraftClan.Guides.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class GuidesServiceCollectionExtensions
    {
        public static IServiceCollection AddGuides(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // Transient: each resolution gets a new provider.
            services.TryAddTransient<IGuideProvider, ReflectionGuideProvider>();

            return services;
        }
    }
}
