using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Utilities.ClientPreferences.Services
{
	public partial class ClientClientPreferencesProvider<TPrefs>
	{
		/// <summary>
		/// Stores the preferences in local storage; called only once the consent they need is
		/// given. Derived providers add their own cookies.
		/// </summary>
		protected virtual ValueTask UpdateCookiesAsync(TPrefs prefs, CancellationToken cancellationToken = default)
			=> _localStorage.SetItemAsync(TPrefs.StorageKey, prefs, cancellationToken);

		/// <summary>Removes the stored preferences, once the consent they need is withdrawn.</summary>
		protected virtual ValueTask RemoveCookiesAsync()
			=> _localStorage.RemoveItemAsync(TPrefs.StorageKey);

		/// <summary>Preferences that need no consent type are always allowed.</summary>
		private bool HasCookieConsent(CookieConsentPreferences cookieConsent)
			=> TPrefs.CookieConsentType is not CookieConsentPreferences.ConsentType consentType
			|| cookieConsent.IsConsentGiven(consentType);
	}
}
