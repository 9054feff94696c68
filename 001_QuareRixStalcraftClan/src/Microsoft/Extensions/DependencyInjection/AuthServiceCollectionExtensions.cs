/*
 * Registers the client-side authentication services: account, request-history and rule providers,
 * the auth handler, the authentication state and refresh-token providers, and the user context.
 * AddAuthShared registers the authorization, login-redirect and user-menu services. Each
 * registration uses TryAdd, so a service registered earlier keeps its existing implementation.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection.Extensions;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.Services;
using QuareRix.StalcraftClan.UI.Security;
using QuareRix.StalcraftClan.UI.Security.Services;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AuthServiceCollectionExtensions
    {
        public static IServiceCollection AddAuthFrontend(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            services.TryAddTransient<IAdminDashboardProvider, ClientAdminDashboardProvider>();
            services.TryAddTransient<IRequestHistoryProvider, ClientRequestHistoryProvider>();
            services.TryAddTransient<IRequestBlockRuleProvider, ClientRequestBlockRuleProvider>();
            services.TryAddTransient<IBotRequestDetectionRuleProvider, ClientBotRequestDetectionRuleProvider>();
            services.TryAddTransient<IUserAccountProvider, ClientUserAccountProvider>();
            services.TryAddTransient<IAuthHandler, ClientAuthHandler>();
            
            // Scoped, so everything in one scope sees the same authentication state.
            services.TryAddScoped<IAuthStateProvider, WebAuthenticationStateProvider>();
            // Forwards Blazor's AuthenticationStateProvider to the same scoped instance as
            // IAuthStateProvider, so framework components and application code observe one state.
            // The cast throws if an earlier registration of IAuthStateProvider is not an
            // AuthenticationStateProvider.
            services.TryAddScoped<AuthenticationStateProvider>(s => (AuthenticationStateProvider)s.GetRequiredService<IAuthStateProvider>());
            services.TryAddTransient<IRefreshTokenProvider, WebRefreshTokenProvider>();
            // Singleton: one user context for the container's whole lifetime.
            services.TryAddSingleton<IUserContext, UserContext>();

            services.TryAddTransient<IRefreshTokenProvider, WebRefreshTokenProvider>();
            return services;
        }

        public static IServiceCollection AddAuthShared(this IServiceCollection services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            services.TryAddTransient<ITypedAuthorizationService, TypedAuthorizationService>();
            services.TryAddTransient<IDiscordLoginRedirect, DiscordLoginRedirect>();
            services.TryAddTransient<IExboLoginRedirect, ExboLoginRedirect>();
            // Scoped, so the user menu state is shared within a scope.
            services.TryAddScoped<IUserMenuStateProvider, UserMenuStateProvider>();
            return services;
        }
    }
}
