/*
 * Razor page at /admin, under the admin layout, that loads dashboard data from the injected
 * provider whenever its parameters are set.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components;

namespace QuareRix.StalcraftClan.UI.Pages.Admin;

[Layout(typeof(Layouts.AdminLayout)), Route("/admin")]
public partial class AdminIndexPage : ComponentBase
{
    [Inject]
    private IAdminDashboardProvider Provider { get; set; }

    private AdminDashboardInfo? _data;
    /// <summary>
    /// Starts true so the page counts as loading until the first fetch returns.
    /// </summary>
    private bool _loading = true;

    protected override async Task OnParametersSetAsync()
    {
        this._data = await this.Provider.GetAdminDashboardInfoAsync();
        this._loading = false;
        await base.OnParametersSetAsync();
    }
}
