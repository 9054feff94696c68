/*
 * Starts the Discord authorization-code flow. RedirectAsync fills in missing settings from
 * DiscordOptions, stores the state in local storage and navigates to the authorize URL. On return,
 * ValidateStateAsync compares the stored state with the state in the callback, and ClearState
 * removes it. Only one key is used, so a newer redirect replaces the state of an earlier one.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using System.Web;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Security.Services
{
    /// <summary>
    /// Starts the Discord OAuth authorization-code flow and keeps the state in local storage, so the
    /// later callback can be matched to a redirect from this browser.
    /// </summary>
    public sealed class DiscordLoginRedirect : IDiscordLoginRedirect
    {
        /// <summary>
        /// The single local storage key for the pending state.
        /// </summary>
        private const string _storageKey = "discord_oauth_state";

        private readonly NavigationManager _navigation;
        private readonly ILocalStorageService _localStorage;
        private readonly DiscordOptions _options;

        public DiscordLoginRedirect(ILocalStorageService localStorage, NavigationManager navigation, IOptionsSnapshot<DiscordOptions> options)
        {
            _localStorage = localStorage;
            _navigation = navigation;
            // The options are read once, at construction.
            _options = options.Value;
        }

        public async Task RedirectAsync(OAuthRedirectContext context, CancellationToken cancellationToken = default)
        {
            // Missing context, state, redirect URL or scopes fall back to an empty state and the
            // configured defaults.
            context ??= new OAuthRedirectContext();
            context.State ??= new OAuthState();
            context.OAuthRedirectURL ??= _options.RedirectURL;
            context.Scopes ??= _options.Scopes;

            // Discord only accepts an absolute redirect URI, which must match the one sent again
            // when the code is exchanged.
            context.OAuthRedirectURL = _navigation.ToAbsoluteUri(context.OAuthRedirectURL).ToString();

            // Stored before navigating, so the state exists when the callback page checks it.
            await _localStorage.SetItemAsync(_storageKey, context.State, cancellationToken)
                .ConfigureAwait(false);

            // An authorization-code request: the scopes are joined by spaces into one value.
            var query = new Dictionary<string, string>(5)
            {
                ["client_id"] = _options.ClientID,
                ["redirect_uri"] = context.OAuthRedirectURL,
                ["response_type"] = "code",
                ["state"] = context.State.ToString(),
                ["scope"] = string.Join(' ', context.Scopes ?? Enumerable.Empty<string>())
            };

            // Values are URL-encoded while keys stay literal; UrlEncode writes spaces as '+', so
            // scopes "identify email" become "identify+email".
            var flattenedQuery = string.Join('&', query.Select(pair => pair.Key + "=" + HttpUtility.UrlEncode(pair.Value)));
            string url = _options.AuthorizeURL + "?" + flattenedQuery;

            // A client-side navigation that adds a history entry rather than replacing the current
            // one.
            this._navigation.NavigateTo(url, false, false);
        }

        public async Task<bool> ValidateStateAsync<T>(string state, CancellationToken cancellationToken = default)
            where T : OAuthState
        {
            // With no stored state, validation always fails.
            if (!await _localStorage.ContainKeyAsync(_storageKey, cancellationToken).ConfigureAwait(false))
                return false;

            // Compares string forms, so the state type's ToString must give the same text as when
            // the request was sent.
            return (await _localStorage.GetItemAsync<T>(_storageKey, cancellationToken).ConfigureAwait(false)).ToString() == state;
        }

        public async Task ClearState(CancellationToken cancellationToken = default)
        {
            try
            {
                // Any storage error is ignored, so clearing never throws.
                await _localStorage.RemoveItemAsync(_storageKey, cancellationToken);
            }
            catch { /* ignored */ }
        }
    }
}
