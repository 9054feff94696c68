/*
 * Component class marked with the AdminLayout layout. It receives four services by injection:
 * region preferences, a response override, a CDN URL resolver and typed authorization.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Characters
{
    [Layout(typeof(AdminLayout))]
    public class _Imports : ComponentBase
    {
        [Inject] private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; } = default!;
        [Inject] private QuareRix.StalcraftClan.Utilities.IResponseOverride ResponseOverride { get; set; } = default!;
        [Inject] private QuareRix.StalcraftClan.UI.Utilities.ICdnUrlResolver CdnUrlResolver { get; set; } = default!;
        [Inject] private ITypedAuthorizationService AuthService { get; set; } = default!;
    }
}
