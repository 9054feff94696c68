/*
 * Renders the main side drawer. It starts with fixed links to the public pages. When a user is
 * signed in, it adds groups listing that user's characters and clans, and an admin link wrapped in
 * AdminOnly. The expanded state of the two groups is read from and written to the injected
 * IUserMenuStateProvider, so it lives outside this component instance. As in MainAppBar, login and
 * logout events re-render the menu only when rendering on the client. Dispose removes the handlers
 * under the matching condition.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Auth;
using QuareRix.StalcraftClan.UI.Security.Components;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Menu
{
    /// <summary>
    /// Main side menu: links to the public pages, and for a signed-in user the lists of their
    /// characters and clans, whose expanded state is kept by <see cref="IUserMenuStateProvider"/>,
    /// and for an admin the way into the admin area.
    /// </summary>
    public class MainAppMenu : ComponentBase, IDisposable
    {
        [Parameter]
        public bool Open { get; set; }
        [Parameter]
        public EventCallback<bool> OpenChanged { get; set; }

        [Inject]
        private IUserMenuStateProvider MenuState { get; set; }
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
        /// InvokeAsync moves the re-render onto the renderer's context, because the events can
        /// arrive from elsewhere.
        /// </summary>
        private void OnUserChanged(object sender, object e)
            => InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDrawer>(0);
            builder.AddComponentParameter(1, "Open", Open);
            // The local Open value is updated before the parent is notified, matching how
            // AdminMenu handles its drawer.
            builder.AddComponentParameter(2, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => OpenChanged.InvokeAsync(Open = value)));
            builder.AddComponentParameter(3, "Elevation", 1);
            builder.AddComponentParameter(4, "Class", "drawer-background");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(drawer =>
            {
                drawer.OpenComponent<MudNavMenu>(6);
                drawer.AddAttribute(7, "ChildContent", (RenderFragment)(menu =>
                {
                    // Each link gets its own outer sequence number from 8 to 14. RenderLink's
                    // region then lets the inner numbers repeat.
                    RenderLink(menu, 8, "/", NavLinkMatch.All, Icons.Material.Filled.Groups, "Find Clans");
                    RenderLink(menu, 9, "/clans/statistics", NavLinkMatch.All, Icons.Material.Filled.BarChart, "Clan Statistics");
                    // "/characters" is matched with All, so it does not match
                    // "/characters/leaderboard/...". The Leaderboards link uses Prefix, so it
                    // matches every page under its path.
                    RenderLink(menu, 10, "/characters", NavLinkMatch.All, Icons.Material.Filled.PersonSearch, "Find Characters");
                    RenderLink(menu, 11, "/characters/leaderboard", NavLinkMatch.Prefix, Icons.Material.Filled.Leaderboard, "Leaderboards");
                    RenderLink(menu, 12, "/emissions", NavLinkMatch.Prefix, Icons.Material.Filled.Bolt, "Emissions");
                    RenderLink(menu, 13, "/dead-time/schedule", NavLinkMatch.Prefix, Icons.Material.Filled.Timer, "Dead Time");
                    RenderLink(menu, 14, "/faq", NavLinkMatch.All, Icons.Material.Filled.Help, "FAQ");

                    // Without a signed-in user, the fragment returns after the public links, and
                    // no groups or admin link are emitted.
                    IUser user = UserContext.CurrentUser;
                    if (user == null)
                        return;

                    menu.OpenComponent<MudNavGroup>(15);
                    menu.AddComponentParameter(16, "Title", "My Characters");
                    menu.AddComponentParameter(17, "Icon", Icons.Material.Filled.Person);
                    // Expanded is read from MenuState, and ExpandedChanged writes it back. The
                    // group therefore reopens in whatever state the provider holds when this menu
                    // is rendered again.
                    menu.AddComponentParameter(18, "Expanded", MenuState.CharactersListExpanded);
                    menu.AddComponentParameter(19, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, value => MenuState.CharactersListExpanded = value));
                    menu.AddAttribute(20, "ChildContent", (RenderFragment)(group =>
                    {
                        // A null or empty character list shows NoUserCharactersAlert instead of
                        // the list.
                        if (user.Characters?.Any() == true)
                        {
                            group.OpenComponent<MainMenuCharacterList>(21);
                            group.AddComponentParameter(22, "Items", user.Characters);
                            group.AddComponentParameter(23, "ShowSearch", true);
                            group.CloseComponent();
                        }
                        else
                        {
                            group.OpenComponent<NoUserCharactersAlert>(24);
                            group.CloseComponent();
                        }
                    }));
                    menu.CloseComponent();

                    menu.OpenComponent<MudNavGroup>(25);
                    menu.AddComponentParameter(26, "Title", "My Clans");
                    menu.AddComponentParameter(27, "Icon", Icons.Material.Filled.Shield);
                    menu.AddComponentParameter(28, "Expanded", MenuState.ClansListExpanded);
                    menu.AddComponentParameter(29, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, value => MenuState.ClansListExpanded = value));
                    menu.AddAttribute(30, "ChildContent", (RenderFragment)(group =>
                    {
                        // Calls Any() on user.Clans directly. An empty collection shows
                        // NoUserClansAlert instead of the list.
                        if (user.Clans.Any())
                        {
                            group.OpenComponent<MainMenuClanList>(31);
                            group.AddComponentParameter(32, "Items", user.Clans);
                            group.CloseComponent();
                        }
                        else
                        {
                            group.OpenComponent<NoUserClansAlert>(33);
                            group.CloseComponent();
                        }
                    }));
                    menu.CloseComponent();

                    // The admin link is rendered inside AdminOnly, which controls whether its
                    // content is shown.
                    menu.OpenComponent<AdminOnly>(34);
                    // This link uses Prefix, so it stays active on every page under "/admin". Its
                    // outer sequence number 36 is unique within the menu.
                    menu.AddAttribute(35, "ChildContent", (RenderFragment)(admin => RenderLink(admin, 36, "/admin", NavLinkMatch.Prefix, Icons.Material.Filled.AdminPanelSettings, "Admin")));
                    menu.CloseComponent();
                }));
                drawer.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion gives each call a private sequence space, so the fixed numbers 0 to 5 are
        /// valid across repeated calls.
        /// </summary>
        private static void RenderLink(RenderTreeBuilder builder, int sequence, string href, NavLinkMatch match, string icon, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<PatternNavLink>(0);
            builder.AddComponentParameter(1, "Href", href);
            builder.AddComponentParameter(2, "Match", match);
            builder.AddComponentParameter(3, "Icon", icon);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(link => link.AddContent(5, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        public void Dispose()
        {
            if (RenderLocation.IsServer)
                return;

            UserContext.LoggedIn -= OnUserChanged;
            UserContext.LoggedOut -= OnUserChanged;
        }
    }
}
