using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Security;

/// <summary>
/// Staff access to user accounts.
/// </summary>
public interface IUserAccountProvider
{
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    Task<PaginatedResults<UserAccountInfo>> FindAsync(UserAccountSearchFilter filter, CancellationToken cancellationToken = default);

    /// <exception cref="FormatException"><paramref name="id" /> is incorrect format.</exception>
    /// <exception cref="FileNotFoundException"><paramref name="id" /> was not found in the database.</exception>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    Task<UserAccountInfo> GetAsync(Guid id, CancellationToken cancellationToken = default);

    /// <exception cref="FormatException"><paramref name="id" /> is incorrect format.</exception>
    /// <exception cref="FileNotFoundException"><paramref name="id" /> was not found in the database.</exception>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    Task<UserAccountInfo> UpdateUserAccountAsync(Guid id, UserAccountUpdateRequest request, CancellationToken cancellationToken = default);

    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    Task<UserAccountsSummary> GetUsersSummaryAsync(CancellationToken cancellationToken = default);
}
