/*
 * Finishes an OAuth sign-in that returns to this route with "state" and "code" query values. While
 * it works it shows a non-indexed page title and a large spinner. After the first client-side
 * render it validates the returned state, signs in with the code, clears the stored state and
 * navigates to the return URL carried in the state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Security
{
    [Route("/login/oauth")]
    public class ExboLoginAuthorizePage : PageBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "state")]
        public string? State { get; init; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "code")]
        public string? AccessCode { get; init; }

        [Inject]
        private ILogger<ExboLoginAuthorizePage> Log { get; set; } = null!;
        [Inject]
        private IAuthStateProvider AuthStateProvider { get; set; } = null!;
        [Inject]
        private IExboLoginRedirect ExboRedirect { get; set; } = null!;
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; } = null!;
        [Inject]
        private IResponseOverride ResponseOverride { get; set; } = null!;
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 9 are fixed literals that Blazor uses to diff renders, so keep
            // each one constant and unique when editing this tree.
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.StalcraftClanTitle("Logging you in...", 0, true));
            builder.AddComponentParameter(2, "SeoIndex", false);
            builder.CloseComponent();

            builder.OpenElement(3, "article");
            builder.AddAttribute(4, "class", "d-flex justify-center align-center text-center page");
            builder.AddAttribute(5, "style", "width: 100%; min-height: 100vh;");
            builder.OpenComponent<MudProgressCircular>(6);
            builder.AddComponentParameter(7, "Color", Color.Primary);
            builder.AddComponentParameter(8, "Indeterminate", true);
            builder.AddComponentParameter(9, "Style", "width: 15rem; height: 15rem;");
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The sign-in runs once, after the first render, and is skipped whenever
            // RenderLocation reports server rendering.
            if (!firstRender || this.RenderLocation.IsServer)
                return;

            // When validation fails, the method stops here without clearing the state or
            // navigating, so the spinner stays on screen.
            if (!await ExboRedirect.ValidateStateAsync<OAuthState>(State).ConfigureAwait(false))
            {
                Log.LogError("Returned state is invalid");
                return;
            }
            // Parsing comes only after validation succeeds, which is why State is treated as
            // non-null here.
            OAuthState state = OAuthState.Parse(State!);
            try
            {
                await AuthStateProvider.LoginWithExboAsync(AccessCode!);
            }
            catch (Exception ex)
            {
                // Sign-in errors are logged and swallowed, so the finally block still redirects.
                Log.LogError(ex, "Sign-in with the returned code failed");
            }
            finally
            {
                // On success or failure, the stored state is cleared before the redirect to the
                // state's ReturnURL.
                await ExboRedirect.ClearState();
                NavigateTo(state.ReturnURL, false, true);
            }
        }
    }
}
