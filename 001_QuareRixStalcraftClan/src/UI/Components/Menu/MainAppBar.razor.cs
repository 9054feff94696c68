/*
 * Renders the top app bar: a button that flips the side menu, the site title linking home, a
 * server clock on medium and larger screens, a donate button, and either a log-in button or the
 * user's name with a log-out button. The menu state is two-way bound through MenuOpen and
 * MenuOpenChanged. Login and logout events from IUserContext trigger a re-render, but only when
 * rendering on the client. Dispose mirrors that check, so handlers are only removed where they
 * were added.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Menu
{
    /// <summary>
    /// Top bar of the site: menu toggle, site title, server clock, donate button and sign-in or
    /// sign-out for the current user.
    /// </summary>
    public class MainAppBar : ComponentBase, IDisposable
    {
        [Parameter]
        public bool MenuOpen { get; set; }
        [Parameter]
        public EventCallback<bool> MenuOpenChanged { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        private IDialogService Dialogs { get; set; }
        [Inject]
        private IExboLoginRedirect ExboRedirect { get; set; }
        [Inject]
        private IAuthStateProvider AuthStateProvider { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }

        /// <summary>
        /// The subscription is made only on the client. Dispose skips unsubscribing only on the
        /// server, so the two checks must stay in step.
        /// </summary>
        protected override void OnInitialized()
        {
            // Only the client gets login and logout events.
            if (RenderLocation.IsClient)
            {
                UserContext.LoggedIn += OnUserChanged;
                UserContext.LoggedOut += OnUserChanged;
            }
            base.OnInitialized();
        }

        /// <summary>
        /// These events may be raised outside the renderer's synchronization context. InvokeAsync
        /// moves the StateHasChanged call back onto that context.
        /// </summary>
        private void OnUserChanged(object sender, object e)
            => InvokeAsync(StateHasChanged);

        /// <summary>
        /// The local value is flipped first so this bar stays correct without a parent binding. The
        /// parent is then told the new value.
        /// </summary>
        private Task ToggleMenuAsync()
        {
            MenuOpen = !MenuOpen;
            return MenuOpenChanged.InvokeAsync(MenuOpen);
        }

        /// <summary>
        /// The OAuth state carries the current page address along with the redirect request.
        /// </summary>
        private Task LoginAsync()
            => ExboRedirect.RedirectAsync(new OAuthRedirectContext(new OAuthState(Navigation.Uri)));

        private Task LogoutAsync()
            => AuthStateProvider.LogoutAsync();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The user is read once for each render. The fragments below capture this value
            // instead of reading CurrentUser again.
            IUser user = UserContext.CurrentUser;

            builder.OpenComponent<MudAppBar>(0);
            builder.AddComponentParameter(1, "Elevation", 1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(bar =>
            {
                bar.OpenComponent<MudIconButton>(3);
                bar.AddComponentParameter(4, "Icon", Icons.Material.Filled.Menu);
                bar.AddComponentParameter(5, "Color", Color.Inherit);
                bar.AddComponentParameter(6, "Edge", Edge.Start);
                bar.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenuAsync));
                bar.CloseComponent();

                bar.OpenComponent<MudLink>(8);
                bar.AddComponentParameter(9, "Href", "/");
                bar.AddComponentParameter(10, "Color", Color.Inherit);
                bar.AddComponentParameter(11, "Typo", Typo.h6);
                bar.AddComponentParameter(12, "Underline", Underline.None);
                bar.AddAttribute(13, "ChildContent", (RenderFragment)(title => title.AddContent(14, AppInfo.Name)));
                bar.CloseComponent();

                bar.OpenComponent<MudSpacer>(15);
                bar.CloseComponent();

                // The small-screen counterpart is FloatingStalcraftServerTime.
                bar.OpenComponent<MainAppBarServerClock>(16);
                bar.AddComponentParameter(17, "Class", "d-none d-md-flex");
                bar.CloseComponent();

                bar.OpenComponent<MudIconButton>(18);
                bar.AddComponentParameter(19, "Icon", Icons.Material.Filled.Favorite);
                bar.AddComponentParameter(20, "Color", Color.Inherit);
                bar.AddComponentParameter(21, "Title", "Support the project");
                bar.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Dialogs.OpenDonateDialog()));
                bar.CloseComponent();

                if (user == null)
                {
                    bar.OpenComponent<MudButton>(23);
                    bar.AddComponentParameter(24, "Color", Color.Inherit);
                    bar.AddComponentParameter(25, "StartIcon", Icons.Material.Filled.Login);
                    // During server rendering the button is shown but disabled. It becomes
                    // clickable once the component renders on the client.
                    bar.AddComponentParameter(26, "Disabled", RenderLocation.IsServer);
                    bar.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginAsync));
                    bar.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, "Log in")));
                    bar.CloseComponent();
                }
                else
                {
                    bar.OpenComponent<MudText>(30);
                    bar.AddComponentParameter(31, "Typo", Typo.body2);
                    // The name is hidden below the small breakpoint, while the log-out button
                    // stays visible at every size.
                    bar.AddComponentParameter(32, "Class", "mx-2 d-none d-sm-flex");
                    // The display name is shown when it is not null. Otherwise the login name is
                    // shown.
                    bar.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, user.ExboDisplayName ?? user.ExboLoginName)));
                    bar.CloseComponent();

                    bar.OpenComponent<MudButton>(35);
                    bar.AddComponentParameter(36, "Color", Color.Inherit);
                    bar.AddComponentParameter(37, "StartIcon", Icons.Material.Filled.Logout);
                    bar.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LogoutAsync));
                    bar.AddAttribute(39, "ChildContent", (RenderFragment)(text => text.AddContent(40, "Log out")));
                    bar.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns early on the server, where OnInitialized never subscribed.
        /// </summary>
        public void Dispose()
        {
            if (RenderLocation.IsServer)
                return;

            UserContext.LoggedIn -= OnUserChanged;
            UserContext.LoggedOut -= OnUserChanged;
        }
    }
}
