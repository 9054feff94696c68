/*
 * Adds emissions to a history and reads them back in three ways: by a count of days with some days
 * ignored, as a paginated result for a search filter, or as a summary.
 */
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Emissions;

public interface IEmissionHistoryProvider
{
    Task AddEmissionToHistoryAsync(EmissionInfo emission, CancellationToken cancellationToken = default);
    Task<IEnumerable<EmissionInfo>> GetEmissionHistoryAsync(int days, int ignoredDays, CancellationToken cancellationToken = default);
    Task<PaginatedResults<EmissionInfo>> GetEmissionHistoryAsync(EmissionSearchFilter filter, CancellationToken cancellationToken = default);
    Task<EmissionsSummary> GetEmissionsSummaryAsync(CancellationToken cancellationToken = default);
}
