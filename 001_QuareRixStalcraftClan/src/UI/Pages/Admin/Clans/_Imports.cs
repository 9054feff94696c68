/*
 * Declares a component in this folder's namespace that applies the admin layout and injects the
 * region preferences, response override, CDN URL resolver and authorization services. Its render
 * method adds no output.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.UI.Layouts;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Clans
{
    [Layout(typeof(AdminLayout))]
    public class _Imports : ComponentBase
    {
        [Inject]
        private StalcraftClan.Utilities.ClientPreferences.IClientPreferencesProvider<StalcraftClan.Utilities.ClientPreferences.RegionPreferences> RegionPreferencesProvider { get; set; }

        [Inject]
        private StalcraftClan.Utilities.IResponseOverride ResponseOverride { get; set; }

        [Inject]
        private UI.Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }

        [Inject]
        private global::QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// The body is empty, so rendering this component produces no markup.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
