/*
 * Loads the data shown on the admin dashboard.
 */
namespace QuareRix.StalcraftClan.Security;

public interface IAdminDashboardProvider
{
    Task<AdminDashboardInfo> GetAdminDashboardInfoAsync(CancellationToken cancellationToken = default);
}
