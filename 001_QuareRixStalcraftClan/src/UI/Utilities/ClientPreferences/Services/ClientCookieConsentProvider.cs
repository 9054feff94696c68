/*
 * Holds the visitor's cookie consent choices, loaded lazily from local storage and cached, with a
 * new record of Version 1 when none is stored. Saving writes to local storage and then raises
 * PreferencesChanged. Preference providers subscribe to that event to set or drop their cookies.
 */
using Blazored.LocalStorage;
using System;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Utilities.ClientPreferences.Services
{
	public class ClientCookieConsentProvider : ICookieConsentProvider
	{
		private readonly ILocalStorageService _localStorage;
		private CookieConsentPreferences _prefs;

		public event EventHandler<CookieConsentPreferences> PreferencesChanged;
		public event EventHandler<CookieConsentPreferences> PopupRequested;

		public ClientCookieConsentProvider(ILocalStorageService localStorage)
		{
			_localStorage = localStorage;
		}

		public async ValueTask<CookieConsentPreferences> GetPreferencesAsync(CancellationToken cancellationToken = default)
		{
			if (_prefs == null)
			{
				_prefs = await _localStorage.GetItemAsync<CookieConsentPreferences>(CookieConsentPreferences.StorageKey, cancellationToken).ConfigureAwait(false);
				_prefs ??= CreateNew();
			}
			return _prefs;
		}

		public virtual async ValueTask SavePreferencesAsync(CookieConsentPreferences prefs, CancellationToken cancellationToken = default)
		{
			_prefs = prefs;
			await _localStorage.SetItemAsync<CookieConsentPreferences>(CookieConsentPreferences.StorageKey, prefs, cancellationToken);

			PreferencesChanged?.Invoke(this, _prefs);
		}

		protected virtual CookieConsentPreferences CreateNew()
			=> new CookieConsentPreferences() { Version = 1 };

		/// <summary>
		/// Passes the cached preferences, which are null until GetPreferencesAsync or
		/// SavePreferencesAsync has run.
		/// </summary>
		public void RequestPopup()
		{
			this.PopupRequested?.Invoke(this, _prefs);
		}
	}
}
