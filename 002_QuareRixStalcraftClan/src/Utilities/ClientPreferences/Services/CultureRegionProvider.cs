/*
 * Maps a culture name to a Stalcraft region. RegionInfo resolves the country, and its two-letter
 * ISO code is matched against fixed lists for RU, EU, NA and SEA. Any failure falls back to EU:
 * empty input, a name RegionInfo rejects, or a country that is not listed. For example, "en-US"
 * resolves to US and gives NA, while "ja-JP" resolves to JP, which no case lists, and gives EU.
 */
namespace QuareRix.StalcraftClan.Utilities.ClientPreferences.Services
{
	/// <summary>Provides Stalcraft region based purely on the culture.</summary>
	/// <remarks>This implementation uses <see cref="global::System.Globalization.RegionInfo"/> class to determine the region of the culture.</remarks>
	public sealed class CultureRegionProvider : ICultureRegionProvider
	{
		private const StalcraftRegion _fallbackRegion = StalcraftRegion.EU;

		/// <inheritdoc/>
		public StalcraftRegion GetRegionForCulture(string cultureCode)
		{
			// Null or empty names skip RegionInfo entirely, because its constructor would throw on
			// them.
			if (string.IsNullOrEmpty(cultureCode))
				return _fallbackRegion;

			System.Globalization.RegionInfo region;
			// RegionInfo throws for unknown names and for neutral cultures such as "en"; the catch
			// turns that into the fallback. Bare region codes such as "US" are also accepted.
			try
			{ region = new(cultureCode); }
			catch
			{ return _fallbackRegion; }

			// using ISO 3166-1 alpha-2 country codes
			// no 's097' or 's008' are used, as they don't exist in this implementation
			switch (region.TwoLetterISORegionName)
			{
				// Besides Russia, Belarus, Georgia and Kazakhstan also map to RU.
				case "BY": 
				case "GE":
				case "KZ":
				case "RU":
					return StalcraftRegion.RU;

				case "AD":
				case "AM":
				case "AT":
				case "AZ":
				case "BA":
				case "BE":
				case "BG":
				case "CH":
				case "CY":
				case "CZ":
				case "DE":
				case "DK":
				case "EE":
				case "ES":
				case "FI":
				case "FR":
				case "GG":
				case "GR":
				case "HR":
				case "HU":
				case "IE":
				case "IL":
				case "IM":
				case "IS":
				case "IT":
				case "JE":
				case "LI":
				case "LT":
				case "LU":
				case "LV":
				case "MC":
				case "MD":
				case "ME":
				case "MK":
				case "MT":
				case "NL":
				case "NO":
				case "PL":
				case "PT":
				case "RO":
				case "RS":
				case "SE":
				case "SI":
				case "SJ":
				case "SK":
				// UA is grouped with EU, not RU.
				case "UA":
					return StalcraftRegion.EU;

				case "AG":
				case "AI":
				case "AR":
				case "AS":
				case "BB":
				case "BM":
				case "BQ":
				case "BS":
				case "CA":
				case "CL":
				case "CO":
				case "CR":
				case "CU":
				case "CW":
				case "DM":
				case "DO":
				case "EC":
				case "GD":
				case "GP":
				case "GT":
				case "GU":
				case "GY":
				case "HT":
				case "HN":
				case "JM":
				case "KN":
				case "KY":
				case "LC":
				case "MF":
				case "MQ":
				case "MS":
				case "NI":
				case "PA":
				case "PE":
				case "PR":
				case "SR":
				case "SV":
				case "SX":
				case "TT":
				case "US":
				case "VC":
				case "VG":
				case "VI":
					return StalcraftRegion.NA;

				case "AU":
				case "FJ":
				case "FM":
				case "KI":
				case "MH":
				case "MP":
				case "NC":
				case "NR":
				case "NU":
				case "NZ":
				case "PG":
				case "PW":
				case "SB":
				case "TK":
				case "TO":
				case "TV":
				case "VU":
				case "WF":
				case "WS":
					return StalcraftRegion.SEA;

				// Covers every code not listed above, including Asian countries such as JP or CN.
				default:
					return _fallbackRegion;
			}
		}
	}
}
