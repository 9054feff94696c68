/*
 * Runs the OAuth authorization-code redirect to the external sign-in provider and checks the state
 * value that comes back. RedirectAsync fills any missing context values from StalcraftApiOptions,
 * saves the state object in browser local storage under one fixed key, builds the authorize URL
 * and navigates to it. On the callback, ValidateStateAsync compares the stored state's string form
 * with the returned value, and ClearState removes it. RedirectAsync must run before validation,
 * because both use the same storage key.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using System.Web;
using QuareRix.StalcraftClan.StalcraftAPI;

namespace QuareRix.StalcraftClan.UI.Security.Services
{
    public sealed class ExboLoginRedirect : IExboLoginRedirect
    {
        private const string _storageKey = "stalcraft_oauth_state";

        private readonly NavigationManager _navigation;
        private readonly ILocalStorageService _localStorage;
        private readonly StalcraftApiOptions _options;

        public ExboLoginRedirect(ILocalStorageService localStorage, NavigationManager navigation, IOptionsSnapshot<StalcraftApiOptions> options)
        {
            _localStorage = localStorage;
            _navigation = navigation;
            _options = options.Value;
        }

        public async Task RedirectAsync(OAuthRedirectContext context, CancellationToken cancellationToken = default)
        {
            // A null context, state, redirect URL or scope list is replaced with a new object or
            // the configured default, so callers may pass only what they want to override.
            context ??= new OAuthRedirectContext();
            context.State ??= new OAuthState();
            context.OAuthRedirectURL ??= _options.RedirectUri;
            context.Scopes ??= _options.Scopes;           

            // A relative redirect such as "/login" is resolved against the app's base URI, so the
            // value that is sent is always absolute.
            context.OAuthRedirectURL = _navigation.ToAbsoluteUri(context.OAuthRedirectURL).ToString();

            // The state is saved before navigating away, so it is still in storage when the
            // provider redirects back.
            await _localStorage.SetItemAsync(_storageKey, context.State, cancellationToken)
                .ConfigureAwait(false);

            var query = new Dictionary<string, string>(4)
            {
                ["client_id"] = _options.ClientID,
                ["redirect_uri"] = context.OAuthRedirectURL,
                ["response_type"] = "code",
                ["state"] = context.State.ToString(),
                ["scope"] = string.Join(' ', context.Scopes ?? Enumerable.Empty<string>())
            };

            // Only the values are URL-encoded. HttpUtility.UrlEncode turns the spaces between
            // scopes into '+'.
            var flattenedQuery = string.Join('&', query.Select(pair => pair.Key + "=" + HttpUtility.UrlEncode(pair.Value)));
            string url = _options.AuthorizeUrl + "?" + flattenedQuery;

            // The arguments mean no forced reload and a new history entry rather than a replaced
            // one.
            this._navigation.NavigateTo(url, false, false);
        }

        public async Task<bool> ValidateStateAsync<T>(string state, CancellationToken cancellationToken = default)
            where T : OAuthState
        {
            // If no redirect has stored a state, validation fails without reading.
            if (!await _localStorage.ContainKeyAsync(_storageKey, cancellationToken).ConfigureAwait(false))
                return false;

            // The check compares ToString output, so T's ToString must reproduce exactly the
            // string that RedirectAsync sent.
            return (await _localStorage.GetItemAsync<T>(_storageKey, cancellationToken).ConfigureAwait(false)).ToString() == state;
        }

        public async Task ClearState(CancellationToken cancellationToken = default)
        {
            // Removal errors are swallowed, so clearing is best-effort and never throws to the
            // caller.
            try
            {
                await _localStorage.RemoveItemAsync(_storageKey, cancellationToken);
            }
            catch { /* ignored */ }
        }
    }
}
