using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Linq.Expressions;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Extensions for <see cref="IClansStatisticsProvider"/>
    /// </summary>
    public static class ClansStatisticsProviderExtensions
    {
        /// <summary>Gets basic clan statistics grouped by region, faction and timestamp from API.<br />
        /// Includes a filter parameter.
        /// </summary>
        /// <param name="provider">Provider to fetch statistics from.</param>
        /// <param name="region">Regions to filter the stats by</param>
        /// <param name="faction">Faction to filter the stats by</param>
        /// <param name="historyDays">Number of days of results to include. Value <c>0</c> includes all results.</param>
        /// <param name="cancellationToken">Token that can be used to cancel the task.</param>
        /// <returns>Task that when awaited will result in a collection of statistics.<br />Result can be empty.</returns>
        public static async Task<IEnumerable<RegionFactionClanStatisticsInfo>> GetRegionFactionStatisticsAsync(
            this IClansStatisticsProvider provider,
            StalcraftRegion region,
            StalcraftFaction faction,
            int historyDays = 0,
            CancellationToken cancellationToken = default)
        {
            // The full set is fetched and filtered here on the client; the provider receives only
            // historyDays.
            IEnumerable<RegionFactionClanStatisticsInfo> allStats = await provider.GetRegionFactionStatisticsAsync(historyDays, cancellationToken).ConfigureAwait(false);
            // A default value means "any", so when neither filter is set, the provider result is
            // returned as is.
            if (region == default && faction == default)
                return allStats;
            return allStats
                .Where(s => (region == default || s.Region.HasFlag(region)) && (faction == default || s.Faction.HasFlag(faction)))
                .ToArray();
        }
    }
}
