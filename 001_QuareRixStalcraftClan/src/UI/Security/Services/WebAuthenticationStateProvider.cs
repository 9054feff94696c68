/*
 * Supplies Blazor's authentication state. The user is held in IUserContext, the access token and
 * expiry in memory, and the refresh token through IRefreshTokenProvider. Login and refresh call
 * IAuthHandler, then SetUserFromResponseAsync updates the tokens, the user context and the cached
 * principal before subscribers are notified. The first GetAuthenticationStateAsync call tries to
 * restore a session from a stored refresh token, and falls back to a local logout if that throws.
 * GetState returns the cached principal only while the user context reports a login, and an
 * anonymous principal otherwise.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Security.Claims;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Security.Services
{
    public sealed class WebAuthenticationStateProvider : AuthenticationStateProvider, IAuthStateProvider
    {
        private readonly IUserContext _userContext;
        private readonly IServiceProvider _services;
        private readonly IRefreshTokenProvider _refreshTokenProvider;
        private readonly ILogger _log;

        /// <summary>
        /// Rebuilt from the user context after every change. GetState reads it only when the user
        /// is logged in.
        /// </summary>
        private ClaimsPrincipal? _principal;
        /// <summary>
        /// Set before the first await, so a second call made while the restore is running returns
        /// the current state instead of starting another refresh.
        /// </summary>
        private bool _loaded = false;

        public DateTime ExpirationTime { get; private set; } 
        public string AccessToken { get; private set; }

        public WebAuthenticationStateProvider(IUserContext userContext, IServiceProvider services,
            IRefreshTokenProvider refreshTokenProvider, ILogger<WebAuthenticationStateProvider> log)
        {
            _userContext = userContext;
            _services = services;
            _refreshTokenProvider = refreshTokenProvider;
            _log = log;
        }

        public async Task<UserAccountInfo?> LoginWithExboAsync(string accessCode, CancellationToken cancellationToken)
        {
            _log.LogDebug("Logging in");
            LoginResponse result = await GetClient().LoginWithExboAsync(accessCode, cancellationToken);
            await this.SetUserFromResponseAsync(result, cancellationToken);
            // Notifying after the state is updated makes listening components re-render with the
            // new principal.
            NotifyAuthenticationStateChanged(Task.FromResult(GetState()));

            return result.User;
        }

        public async Task<UserAccountInfo?> RefreshWithExboAsync(string refreshToken, CancellationToken cancellationToken = default)
        {
            _log.LogDebug("Refreshing login");
            LoginResponse? result = await GetClient().RefreshWithExboAsync(refreshToken, cancellationToken);
            await this.SetUserFromResponseAsync(result, cancellationToken);
            NotifyAuthenticationStateChanged(Task.FromResult(GetState()));

            return result.User;
        }

        /// <summary>
        /// A null response counts as signed out: the access token is cleared, the expiry is set to
        /// DateTime.MinValue, and the stored refresh token and the user are removed.
        /// </summary>
        private async Task SetUserFromResponseAsync(LoginResponse? response, CancellationToken cancellationToken)
        {
            if (response is not null)
            {
                AccessToken = response.AccessToken;
                ExpirationTime = response.ExpirationTime;
                // The new refresh token replaces the stored one, so the next page load restores
                // the session from it.
                await _refreshTokenProvider.SetAsync(response.RefreshToken, cancellationToken);
                _userContext.LoginUser(response.User);
            }
            else
            {
                AccessToken = null!;
                ExpirationTime = DateTime.MinValue;
                await _refreshTokenProvider.ClearAsync(cancellationToken);
                _userContext.LogoutUser();
            }
            // The principal is rebuilt in both branches so that it always matches the user
            // context.
            _principal = _userContext.ToClaimsPrincipal();
        }

        public Task LogoutAsync(CancellationToken cancellationToken = default)
            => LogoutInternalAsync(true, cancellationToken);

        /// <summary>
        /// With removeRemoteToken false, the server logout is skipped and the stored refresh token
        /// is only cleared locally; the failed-restore path uses this.
        /// </summary>
        private async Task LogoutInternalAsync(bool removeRemoteToken, CancellationToken cancellationToken = default)
        {
            _log.LogDebug("Logging out");
            // The user is logged out locally first, so GetState reports anonymous even if the
            // remote call below throws.
            _userContext.LogoutUser();
            _principal = _userContext.ToClaimsPrincipal();
            string? refreshToken = await _refreshTokenProvider.GetAsync(cancellationToken)
                .ConfigureAwait(false);
            // With no stored refresh token, the method only logs out locally and notifies.
            if (refreshToken is not null)
            {
                await _refreshTokenProvider.ClearAsync(cancellationToken)
                    .ConfigureAwait(false);
                if (removeRemoteToken)
                {
                    await GetClient().LogoutAsync(refreshToken, cancellationToken);
                    // Only this path also resets AccessToken and ExpirationTime.
                    await SetUserFromResponseAsync(null, cancellationToken);
                }
            }

            NotifyAuthenticationStateChanged(Task.FromResult(GetState()));
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            if (!_loaded)
            {
                _loaded = true;
                try
                {
                    string? refreshToken = await _refreshTokenProvider.GetAsync().ConfigureAwait(false);
                    // A null, empty or whitespace-only token counts as no session, and the user
                    // stays anonymous.
                    if (!string.IsNullOrWhiteSpace(refreshToken))
                    {
                        await RefreshWithExboAsync(refreshToken).ConfigureAwait(false);
                    }
                }
                catch
                {
                    // Any exception during the restore ends in a local logout without contacting
                    // the server.
                    await LogoutInternalAsync(removeRemoteToken: false).ConfigureAwait(false);
                }
            }
            return GetState();
        }

        private AuthenticationState GetState()
        {
            if (_userContext.IsLoggedIn())
                return new AuthenticationState(_principal!);
            else
                return new AuthenticationState(new ClaimsPrincipal());
        }

        /// <summary>
        /// IAuthHandler is resolved from the service provider on each call rather than taken in the
        /// constructor.
        /// </summary>
        private IAuthHandler GetClient() => _services.GetRequiredService<IAuthHandler>();
    }
}
