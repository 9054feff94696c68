/*
 * Serves the /clans route as a page that renders no clan list: as soon as the component
 * initializes, it redirects the visitor to the site root using navigation from PageBase.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Web;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Services;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Clans
{
    [Route("/clans")]
    public partial class ListClansPage : PageBase
    {
        [Inject] private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject] private IResponseOverride ResponseOverride { get; set; }
        [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject] private ITypedAuthorizationService AuthService { get; set; }

        protected override void OnInitialized()
        {
            // Redirects in OnInitialized, before the first render, so none of this page's content
            // appears. Whether the page is rendering on the client is passed on to NavigateTo.
            NavigateTo("/", false, this.RenderLocation.IsClient); // disabling this page
        }        
    }
}
