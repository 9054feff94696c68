/*
 * Declares a component in the Users admin namespace that carries the admin layout and injects four
 * services. It has no markup, members or logic of its own.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Users
{
    /// <summary>
    /// The layout attribute sets AdminLayout as this component's layout. The injected properties
    /// are private and are not used here.
    /// </summary>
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
}
