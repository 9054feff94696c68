using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Security;

/// <summary>
/// Searches recorded HTTP requests; staff-only through its authorization check.
/// </summary>
public interface IRequestHistoryProvider
{
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    Task<PaginatedResults<RequestHistoryEntryInfo>> FindAsync(RequestHistorySearchFilter filter, CancellationToken cancellationToken = default);
}
