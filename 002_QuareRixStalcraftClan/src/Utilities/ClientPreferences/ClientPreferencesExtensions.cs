using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.Utilities.ClientPreferences
{
	/// <summary>Extension methods for client preferences provider.</summary>
	public static class ClientPreferencesExtensions
	{
		/// <summary>Updates and saves the preferences.</summary>
		/// <typeparam name="TPrefs">Type of preferences to update.</typeparam>
		/// <param name="provider">Preferences provider to update with.</param>
		/// <param name="update">Preferences updating method.</param>
		/// <param name="cancellationToken">Token used for cancelling the update task.</param>
		/// <returns>Task that represents the update operation.</returns>
		public static async Task UpdatePreferencesAsync<TPrefs>(this IClientPreferencesProvider<TPrefs> provider, Action<TPrefs> update, 
			CancellationToken cancellationToken = default)
			where TPrefs : IClientPreferences, new()
		{
			TPrefs preferences = await provider.GetPreferencesAsync(cancellationToken).ConfigureAwait(false);
			update(preferences);
			await provider.SavePreferencesAsync(preferences, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>Gets the preferred single region based on current settings stored by the provider.</summary>
		/// <param name="provider">Provider to use.</param>
		/// <param name="cancellationToken">Token used for cancelling the task.</param>
		/// <returns>Task that represents the retrieval operation, containing Stalcraft region.</returns>
		/// <remarks>This method will first check for specific single region, then multiple regions (using the first one as preference), then fall back to EU region if nothing found in settings.</remarks>
		public static async Task<StalcraftRegion> GetPreferredSingleRegionAsync(this IClientPreferencesProvider<RegionPreferences> provider, 
			CancellationToken cancellationToken = default)
		{
			RegionPreferences prefs = await provider.GetPreferencesAsync(cancellationToken).ConfigureAwait(false);
				// A stored single region wins; only when it is Unknown do the multiple-region
				// flags get consulted.
				StalcraftRegion result = prefs.SingleRegion;
				if (result == StalcraftRegion.Unknown)
				result = prefs.MultipleRegions.GetSetFlagsValues().FirstOrDefault();
				// Both settings empty means a fresh user, so EU is returned rather than Unknown,
				// and callers never receive Unknown from this method.
				if (result == StalcraftRegion.Unknown)
				result = StalcraftRegion.EU;
			return result;
		}

		/// <summary>Gets the preferred multiple regions based on current settings stored by the provider.</summary>
		/// <param name="provider">Provider to use.</param>
		/// <param name="cancellationToken">Token used for cancelling the task.</param>
		/// <returns>Task that represents the retrieval operation, containing Stalcraft regions.</returns>
		/// <remarks>This method will first check for multiple regions, then specific single region, then fall back to EU region if nothing found in settings.</remarks>
		public static async Task<StalcraftRegion> GetPreferredMultipleRegionsAsync(this IClientPreferencesProvider<RegionPreferences> provider, 
			CancellationToken cancellationToken = default)
		{
			RegionPreferences prefs = await provider.GetPreferencesAsync(cancellationToken).ConfigureAwait(false);
				// Mirror of the single-region lookup with the priority reversed: the flags win and
				// the single region is only the fallback.
				StalcraftRegion result = prefs.MultipleRegions;
				if (result == StalcraftRegion.Unknown)
				result = prefs.SingleRegion;
				if (result == StalcraftRegion.Unknown)
				result = StalcraftRegion.EU;
			return result;
		}

		/// <summary>Updates the last selected single region of given provider, by saving it to user's preferences.</summary>
		/// <param name="provider">Provider to use.</param>
		/// <param name="region">Region to save.</param>
		/// <param name="cancellationToken">Token used for cancelling the task.</param>
		/// <returns>Task that represents the save operation.</returns>
		/// <remarks>This method will update the preferences only if user's preferences are set to <see cref="RegionPreferences.PreferenceMode.RememberLast"/> mode.</remarks>
		public static async Task UpdateLastSelectedSingleRegionAsync(this IClientPreferencesProvider<RegionPreferences> provider, 
			StalcraftRegion region, CancellationToken cancellationToken = default)
		{
			RegionPreferences prefs = await provider.GetPreferencesAsync(cancellationToken).ConfigureAwait(false);
			// In any other mode the selection is dropped and nothing is saved, so the user's fixed
			// preference is never overwritten by browsing.
			if (prefs.Mode == RegionPreferences.PreferenceMode.RememberLast)
			{
				prefs.SingleRegion = region;
				// Keeps the two settings consistent: if the new single region is not already among
				// the multiple regions, the multiple set is replaced by that region alone rather
				// than extended.
				if (!prefs.MultipleRegions.HasFlag(region))
					prefs.MultipleRegions = region;
				await provider.SavePreferencesAsync(prefs, cancellationToken).ConfigureAwait(false);
			}
		}

		/// <summary>Updates the last selected multiple regions of given provider, by saving it to user's preferences.</summary>
		/// <param name="provider">Provider to use.</param>
		/// <param name="regions">Regions to save.</param>
		/// <param name="cancellationToken">Token used for cancelling the task.</param>
		/// <returns>Task that represents the save operation.</returns>
		/// <remarks>This method will update the preferences only if user's preferences are set to <see cref="RegionPreferences.PreferenceMode.RememberLast"/> mode.</remarks>
		public static async Task UpdateLastSelectedMultipleRegionsAsync(this IClientPreferencesProvider<RegionPreferences> provider, 
			StalcraftRegion regions, CancellationToken cancellationToken = default)
		{
			RegionPreferences prefs = await provider.GetPreferencesAsync(cancellationToken).ConfigureAwait(false);
			if (prefs.Mode == RegionPreferences.PreferenceMode.RememberLast)
			{
				prefs.MultipleRegions = regions;
				// If the previous single region is no longer covered by the new set, the first set
				// flag becomes the single region; an empty set yields the default value of the
				// enum.
				if (!regions.HasFlag(prefs.SingleRegion))
				prefs.SingleRegion = regions.GetSetFlagsValues().FirstOrDefault();
				await provider.SavePreferencesAsync(prefs, cancellationToken).ConfigureAwait(false);
			}
		}
	}
	/// <summary>
	/// Extension methods for cookie consent preferences.
	/// </summary>
	public static class CookieConsentProviderExtensions
	{
		/// <summary>Checks whether user has given consent to data storage of specified type.</summary>
		/// <param name="provider">Provider to use.</param>
		/// <param name="consentType">Type of consent to check.</param>
		/// <param name="cancellationToken">Token used for cancelling the task.</param>
		/// <returns>Task that represents the operation, containing value indicating whether this data storage type is allowed by user.</returns>
		public static async Task<bool> HasConsent(this IClientPreferencesProvider<CookieConsentPreferences> provider, 
			CookieConsentPreferences.ConsentType consentType, CancellationToken cancellationToken = default)
		{
			// Reads the stored preferences on every call; no result is cached here.
			CookieConsentPreferences prefs = await provider.GetPreferencesAsync(cancellationToken).ConfigureAwait(false);
			return prefs.IsConsentGiven(consentType);
		}
	}
	/// <summary>
	/// Extension methods for culture-to-region providers.
	/// </summary>
	public static class CultureRegionProviderExtensions
	{
		/// <summary>Gets Stalcraft region for specified culture.</summary>
		/// <param name="provider">Provider to use.</param>
		/// <param name="culture">Culture to get region for.</param>
		/// <returns>Corresponding Stalcraft region.</returns>
		public static StalcraftRegion GetRegionForCulture(this ICultureRegionProvider provider, 
			System.Globalization.CultureInfo culture)
		{
			// Only the culture name is passed on, so a culture with an empty name, such as the
			// invariant culture, gets the provider's fallback.
			return provider.GetRegionForCulture(culture.Name);
		}
	}
}
