/*
 * Turns the "/dead-time" address into a redirect: as soon as the page component initializes, it
 * sends the user on to "/dead-time/schedule" and shows no content of its own.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.DeadTime
{
    [Route("/dead-time")]
    public class DeadTimeIndexPage : PageBase
    {
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        public DeadTimeIndexPage() : base() { }

        protected override void OnInitialized()
        {
            // The replace flag is meant to swap out the "/dead-time" history entry rather than
            // stack a new one, so Back skips the redirect. Passing forceLoad false keeps
            // navigation inside the app.
            this.NavigateTo("/dead-time/schedule", forceLoad: false, replace: true);
        }
    }
}
