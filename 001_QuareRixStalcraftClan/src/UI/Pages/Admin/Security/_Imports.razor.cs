/*
 * Declares a component that applies AdminLayout and injects a region-preference provider, a
 * response override, a CDN URL resolver and a typed authorization service as private properties.
 * It renders no markup of its own.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Security;

[Layout(typeof(AdminLayout))]
public class _Imports : ComponentBase
{
    [Inject]
    private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
    [Inject]
    private IResponseOverride ResponseOverride { get; set; }
    [Inject]
    private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject]
    private ITypedAuthorizationService AuthService { get; set; }
}
