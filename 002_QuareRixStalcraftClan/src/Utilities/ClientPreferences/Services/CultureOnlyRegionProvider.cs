using System;

namespace QuareRix.StalcraftClan.Utilities.ClientPreferences.Services
{
	/// <summary>Provides Stalcraft region based purely on the culture.</summary>
	[Obsolete("Use CultureRegionProvider or other implementation instead.")]
	public sealed class CultureOnlyRegionProvider : ICultureRegionProvider
	{
		/// <summary>
		/// Returned for empty input and for any culture not matched below.
		/// </summary>
		private const StalcraftRegion _fallbackRegion = StalcraftRegion.EU;

		/// <inheritdoc/>
		public StalcraftRegion GetRegionForCulture(string cultureCode)
		{
			if (string.IsNullOrEmpty(cultureCode))
				return _fallbackRegion;

			// Lower-casing makes the comparisons below case-insensitive, so "RU-ru" and "ru-RU"
			// both match.
			cultureCode = cultureCode.Trim().ToLowerInvariant();
			// updated with data from https://git.unicode.org/cgit/cldr/cldr-core.git/tree/supplemental/languageData.xml?id=fcc4cfe64aa245542f8e7c149aeae894b21f0e42
			if (cultureCode.StartsWith("ru-"))
			{
				return StalcraftRegion.RU;
			}
			if (cultureCode.StartsWith("de-") || cultureCode.StartsWith("nl-"))
			{
				return StalcraftRegion.EU;
			}
			if (cultureCode.StartsWith("ms-") || cultureCode.StartsWith("th-") || cultureCode.StartsWith("vi-"))
			{
				return StalcraftRegion.SEA;
			}
			// Exact culture names only; a name without a listed match falls to the default.
			switch (cultureCode)
			{
				// RU
				case "ru-ru":   // Russia
				case "be-by":   // Belorussia
					return StalcraftRegion.RU;
				// EU
				case "de-be":   // Belgium
				case "en-gb":   // Britain
				case "de-de":   // Germany
				case "da-dk":   // Denmark
				case "cs-cz":   // Chezh
				case "de-ch":   // Switzerland
				case "es-es":   // Spain
				case "fr-fr":   // France
				case "pt-pt":   // Portugal
				case "it-it":   // Italia
					return StalcraftRegion.EU;
				// NA
				case "en-ca":   // Canada, English
				case "fr-ca":   // Canada, French
				case "en-us":   // USA
				case "fr-us":   // USA, French
				case "es-mx":   // Mexico
				// Spanish for Latin America, using a numeric region code rather than a country.
				case "es-419":  
					return StalcraftRegion.NA;
				// SEA
				case "en-ph":   // Philippines
				case "id-id":   // Indonesia
				case "jv-id":   // Indonesia, Javanese
				case "en-au":   // Australia
				case "en-hk":   // Hong Kong, English
				case "en-nz":   // New Zealand
				case "en-sg":   // Singapore
				case "km-kh":   // Cambodia
					return StalcraftRegion.SEA;
				case "cu-ru":   // Russia, Church Slavic
				case "ce-ru":   // Russia, Chechen
					return StalcraftRegion.RU;
				case "es-cu":   // Cuba
				case "es-pe":   // Peru
				case "en-as":   // American Samoa
				case "en-ag":   // Antigua and Barbuda
				case "en-pr":   // Puerto Rico
				case "es-cr":   // Costa Rica
				case "es-gt":   // Guatemala
				case "es-hn":   // Honduras
				case "es-ni":   // Nicaragua
				case "es-pa":   // Panama
				case "es-sv":   // El Salvador
				case "es-do":   // Dominican Republic
				case "en-us-posix": // USA, English
					return StalcraftRegion.NA;
				case "bo-cn":   // China
				case "en-pw":   // Palau
					return StalcraftRegion.SEA;
				// Unlisted cultures are assumed to be European.
				default:
					return _fallbackRegion;
			}
		}
	}
}
