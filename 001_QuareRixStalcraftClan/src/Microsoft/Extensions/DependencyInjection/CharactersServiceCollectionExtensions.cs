/*
 * Registers the client implementations of the character services: stat definitions, achievements,
 * character info, popular characters, settings and leaderboards.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Characters.Services;
using QuareRix.StalcraftClan.UI.Characters.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class CharactersServiceCollectionExtensions
    {
        public static IServiceCollection AddCharactersFrontend(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            services.TryAddTransient<ICharacterStatDefinitionProvider, ClientCharacterStatDefinitionProvider>();
            // Transient: each resolution gets a new provider. Achievement data is still shared
            // between them through the injected cache and lock provider.
            services.TryAddTransient<ICharacterAchievementProvider, ClientCharacterAchievementProvider>();
            services.TryAddTransient<ICharacterProvider, ClientCharacterInfoProvider>();
            // Scoped, unlike the others, so one instance serves the whole scope.
            services.TryAddScoped<IPopularCharacterProvider, ClientCharacterViewsProvider>();
            services.TryAddTransient<ICharactersSettingsProvider, ClientCharactersSettingsProvider>();
            services.TryAddTransient<ICharacterLeaderboardProvider, ClientCharacterLeaderboardProvider>();

            return services;
        }
    }
}
