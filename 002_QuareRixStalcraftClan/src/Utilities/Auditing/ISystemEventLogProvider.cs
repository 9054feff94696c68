/*
 * Searches system events, returning a page of results for a filter.
 */
namespace QuareRix.StalcraftClan.Utilities.Auditing;

public interface ISystemEventLogProvider
{
    Task<PaginatedResults<SystemEventInfoBase>> FindAsync(SystemEventSearchFilter filter, CancellationToken cancellationToken = default);
}
