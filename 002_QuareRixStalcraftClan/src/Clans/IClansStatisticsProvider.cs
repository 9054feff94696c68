/*
 * Supplies clan statistics per region and faction, with historyDays defaulting to 0, and an
 * overall clan statistics summary.
 */
namespace QuareRix.StalcraftClan.Clans;

public interface IClansStatisticsProvider
{
    Task<IEnumerable<RegionFactionClanStatisticsInfo>> GetRegionFactionStatisticsAsync(int historyDays = 0,
        CancellationToken cancellationToken = default);
    Task<ClansStatisticsSummary> GetClansStatisticsSummaryAsync(CancellationToken cancellationToken = default);
}
