/*
 * Keeps one TPrefs instance per provider. It is loaded lazily from local storage under
 * TPrefs.StorageKey, or created by CreateNew when nothing is stored. Saving replaces the cached
 * value, updates cookies only when the cookie consent provider reports consent, and then raises
 * PreferencesChanged. The constructor subscribes to consent changes so cookies are updated or
 * removed when consent changes, and Dispose drops that subscription.
 */
using Blazored.LocalStorage;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Utilities.ClientPreferences.Services
{
	public partial class ClientClientPreferencesProvider<TPrefs> : IClientPreferencesProvider<TPrefs>, IDisposable where TPrefs : IClientPreferences, new()
	{
		private readonly ILocalStorageService _localStorage;
		private TPrefs _prefs;

		protected ICookieConsentProvider CookieConsentProvider { get; }

		public ClientClientPreferencesProvider(ILocalStorageService localStorage, ICookieConsentProvider cookieConsentProvider)
		{
			_localStorage = localStorage;
			this.CookieConsentProvider = cookieConsentProvider;
			this.CookieConsentProvider.PreferencesChanged += this.OnCookiePreferencesChanged;
		}

		public event EventHandler<TPrefs> PreferencesChanged;

		public async ValueTask<TPrefs> GetPreferencesAsync(CancellationToken cancellationToken = default)
		{
			// After the first load the cached value is returned, so later changes in local storage
			// are not reread.
			if (_prefs == null)
			{
				_prefs = await _localStorage.GetItemAsync<TPrefs>(TPrefs.StorageKey, cancellationToken).ConfigureAwait(false);
				_prefs ??= CreateNew();
			}
			return _prefs;
		}

		public virtual async ValueTask SavePreferencesAsync(TPrefs prefs, CancellationToken cancellationToken = default)
		{
			this._prefs = prefs;

			CookieConsentPreferences cookieConsent = await this.CookieConsentProvider.GetPreferencesAsync(cancellationToken).ConfigureAwait(false);
			if (HasCookieConsent(cookieConsent))
				await UpdateCookiesAsync(prefs, cancellationToken);

			PreferencesChanged?.Invoke(this, _prefs);
		}

		/// <summary>
		/// _prefs is still null here if neither GetPreferencesAsync nor SavePreferencesAsync has
		/// run, and that null is what UpdateCookiesAsync then receives.
		/// </summary>
		private async void OnCookiePreferencesChanged(object sender, CookieConsentPreferences cookieConsent)
		{
			if (HasCookieConsent(cookieConsent))
				await UpdateCookiesAsync(_prefs);
			else
				await RemoveCookiesAsync().ConfigureAwait(false);
		}

		protected virtual TPrefs CreateNew()
			=> new TPrefs();

		/// <inheritdoc/>
		public void Dispose()
		{
			try
			{
				this.CookieConsentProvider.PreferencesChanged -= this.OnCookiePreferencesChanged;
			}
			catch { }
		}
	}
}
