/*
 * Declares a component in the admin pages namespace that carries the AdminLayout attribute and
 * four injected services. Each service is held in a private property that the class never reads,
 * and the class adds no render output of its own.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Logging;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace QuareRix.StalcraftClan.UI.Pages.Admin
{
    [Layout(typeof(AdminLayout))]
    public class _Imports : ComponentBase
    {
        [Inject] private StalcraftClan.Utilities.ClientPreferences.IClientPreferencesProvider<StalcraftClan.Utilities.ClientPreferences.RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject] private StalcraftClan.Utilities.IResponseOverride ResponseOverride { get; set; }
        [Inject] private UI.Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject] private global::QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }
    }
}
