/*
 * Wraps one page of clans from the Stalcraft API together with the total clan count.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	public sealed class StalcraftApiClansList
	{
		[JsonProperty("totalClans")]
		public int TotalClans { get; init; }

		[JsonProperty("data")]
		public IEnumerable<StalcraftApiClan> Clans { get; init; }

		[JsonConstructor]
		private StalcraftApiClansList(IEnumerable<StalcraftApiClan> data)
		{
			// A missing or null data array becomes an empty sequence instead of null.
			this.Clans = data ?? Enumerable.Empty<StalcraftApiClan>();
		}
	}
}
