/*
 * Specializes the preferences provider for RegionPreferences and mirrors them into the
 * scc-preferred-region cookie. New preferences default to RememberLast mode, with both regions set
 * from the current culture. In UseBrowserLanguage mode each save recomputes both regions from the
 * current culture, and the cookie is removed instead of written.
 */
using Blazored.LocalStorage;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Utilities.ClientPreferences.Services
{
	public sealed class ClientRegionPreferencesProvider : ClientClientPreferencesProvider<RegionPreferences>
	{
		private readonly ICookieProvider _cookieProvider;
		private readonly ICultureRegionProvider _cultureRegionProvider;

		public ClientRegionPreferencesProvider(ILocalStorageService localStorage, ICookieProvider cookieProvider, ICultureRegionProvider cultureRegionProvider,
			ICookieConsentProvider cookieConsentProvider)
			: base(localStorage, cookieConsentProvider)
		{
			_cookieProvider = cookieProvider;
			_cultureRegionProvider = cultureRegionProvider;
		}

		public override async ValueTask SavePreferencesAsync(RegionPreferences prefs, CancellationToken cancellationToken = default)
		{
			if (prefs == null || prefs.Mode == RegionPreferences.PreferenceMode.UseBrowserLanguage)
			{
				// Overwrites any regions the caller set, so in this mode the stored regions follow
				// CultureInfo.CurrentCulture.
				prefs.SingleRegion = _cultureRegionProvider.GetRegionForCulture(System.Globalization.CultureInfo.CurrentCulture);
				prefs.MultipleRegions = prefs.SingleRegion;
			}
			await base.SavePreferencesAsync(prefs, cancellationToken).ConfigureAwait(false);
		}

		protected override async ValueTask UpdateCookiesAsync(RegionPreferences prefs, CancellationToken cancellationToken = default)
		{
			if (prefs == null || prefs.Mode == RegionPreferences.PreferenceMode.UseBrowserLanguage)
				await _cookieProvider.RemoveAsync("scc-preferred-region", cancellationToken).ConfigureAwait(false);
			else
			{
				// Equal regions give one integer, e.g. 2 becomes "2"; different ones are joined
				// with a plus, e.g. 2 and 5 become "2+5".
				string value = prefs.SingleRegion == prefs.MultipleRegions
					? ((int)prefs.SingleRegion).ToString()
					: $"{(int)prefs.SingleRegion}+{(int)prefs.MultipleRegions}";
				await _cookieProvider.SetValueAsync<string>("scc-preferred-region", value, cancellationToken).ConfigureAwait(false);
			}

			await base.UpdateCookiesAsync(prefs, cancellationToken);
		}
		protected override async ValueTask RemoveCookiesAsync()
		{
			// Runs the base removal before deleting the region cookie, the reverse of the order in
			// UpdateCookiesAsync.
			await base.RemoveCookiesAsync().ConfigureAwait(false);
			await _cookieProvider.RemoveAsync("scc-preferred-region");
		}

		protected override RegionPreferences CreateNew()
		{
			StalcraftRegion region = _cultureRegionProvider.GetRegionForCulture(System.Globalization.CultureInfo.CurrentCulture);
			return new RegionPreferences()
			{
				Mode = RegionPreferences.PreferenceMode.RememberLast,
				SingleRegion = region,
				MultipleRegions = region
			};
		}
	}
}
