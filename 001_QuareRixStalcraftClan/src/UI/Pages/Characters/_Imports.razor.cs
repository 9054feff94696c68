/*
 * Declares a component in the Characters pages namespace whose only members are four injected
 * services: region preferences, response override, CDN URL resolver and typed authorization.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Pages.Characters
{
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
