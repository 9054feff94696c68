/*
 * Renders the admin area's navigation as a drawer anchored to the right edge, with a toggle entry
 * followed by one link per entry of a fixed table. The drawer's open state is two-way bound: the
 * parent passes Open in, and every change, whether it comes from the drawer itself or from the
 * toggle entry, goes through SetOpenAsync. That method updates the local value and then reports it
 * through OpenChanged. The link table is static and read-only, so every instance renders the same
 * links in the same order.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Components.Menu;

namespace QuareRix.StalcraftClan.UI.Components.Admin
{
    /// <summary>
    /// Admin panel menu: a right-side mini drawer that shows icons while closed and links to every
    /// admin page when open.
    /// </summary>
    public class AdminMenu : ComponentBase
    {
        /// <summary>
        /// Each entry is a link target, how it is matched against the current address, its icon and
        /// its label. Href must be unique because it is also the render key. NavLinkMatch.All on
        /// "/admin" keeps the dashboard entry from matching every admin page. "/admin/users" uses
        /// Prefix, so an address such as "/admin/users/42" still matches that entry.
        /// </summary>
        private static readonly (string Href, NavLinkMatch Match, string Icon, string Text)[] _links =
        {
            ("/admin", NavLinkMatch.All, Icons.Material.Filled.Dashboard, "Dashboard"),
            ("/admin/users", NavLinkMatch.Prefix, Icons.Material.Filled.People, "Users"),
            ("/admin/clans", NavLinkMatch.All, Icons.Material.Filled.Shield, "Clans"),
            ("/admin/clans/settings/views", NavLinkMatch.All, Icons.Material.Filled.Visibility, "Clan Views Settings"),
            ("/admin/characters", NavLinkMatch.All, Icons.Material.Filled.Person, "Stored Characters"),
            ("/admin/characters/settings/views", NavLinkMatch.All, Icons.Material.Filled.RemoveRedEye, "Character Views Settings"),
            ("/admin/characters/settings/refresh", NavLinkMatch.All, Icons.Material.Filled.Refresh, "Character Refresh Settings"),
            ("/admin/characters/stat-definitions", NavLinkMatch.All, Icons.Material.Filled.QueryStats, "Character Stat Definitions"),
            ("/admin/emissions", NavLinkMatch.All, Icons.Material.Filled.Bolt, "Emissions"),
            ("/admin/system-events", NavLinkMatch.All, Icons.Material.Filled.EventNote, "System Events"),
            ("/admin/security/request-blocking", NavLinkMatch.All, Icons.Material.Filled.Block, "Request Blocking"),
            ("/admin/security/bot-detection", NavLinkMatch.All, Icons.Material.Filled.SmartToy, "Bot Detection"),
            ("/admin/security/request-history", NavLinkMatch.All, Icons.Material.Filled.History, "Request History"),
            ("/admin/prototypes/items-download", NavLinkMatch.All, Icons.Material.Filled.Science, "Items Download"),
        };

        [Parameter]
        public bool Open { get; set; }
        [Parameter]
        public EventCallback<bool> OpenChanged { get; set; }

        /// <summary>
        /// The assignment runs before the callback, so this component re-renders with the new value
        /// even if the parent does not bind OpenChanged. The callback receives the same value,
        /// because an assignment expression evaluates to the assigned value.
        /// </summary>
        private Task SetOpenAsync(bool open)
            => OpenChanged.InvokeAsync(Open = open);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDrawer>(0);
            builder.AddComponentParameter(1, "Open", Open);
            // The drawer's own open and close requests go through the same path as the toggle
            // entry, so Open never drifts from what the drawer shows.
            builder.AddComponentParameter(2, "OpenChanged", EventCallback.Factory.Create<bool>(this, SetOpenAsync));
            builder.AddComponentParameter(3, "Anchor", Anchor.End);
            builder.AddComponentParameter(4, "Variant", DrawerVariant.Mini);
            builder.AddComponentParameter(5, "Elevation", 1);
            builder.AddComponentParameter(6, "Class", "drawer-background");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(drawer =>
            {
                drawer.OpenComponent<MudNavMenu>(8);
                drawer.AddAttribute(9, "ChildContent", (RenderFragment)(menu =>
                {
                    menu.OpenComponent<MudNavLink>(10);
                    // Because the drawer is anchored at the end, a right chevron while open points
                    // toward closing it, and a left chevron while closed points toward opening it.
                    menu.AddComponentParameter(11, "Icon", Open ? Icons.Material.Filled.ChevronRight : Icons.Material.Filled.ChevronLeft);
                    // Open is read when the click happens, so each click inverts the current state
                    // rather than the state at render time.
                    menu.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetOpenAsync(!Open)));
                    menu.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(14, "Admin Panel")));
                    menu.CloseComponent();

                    // Every iteration reuses sequence numbers 15 to 20, which is valid in a loop.
                    // The key set below is what lets the diff match each link to its previous
                    // instance.
                    foreach (var link in _links)
                    {
                        menu.OpenComponent<PatternNavLink>(15);
                        menu.AddComponentParameter(16, "Href", link.Href);
                        menu.AddComponentParameter(17, "Match", link.Match);
                        menu.AddComponentParameter(18, "Icon", link.Icon);
                        menu.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, link.Text)));
                        // With Href as the key, an entry keeps its component identity if entries
                        // are added or reordered. Two entries with the same Href would produce a
                        // duplicate-key error.
                        menu.SetKey(link.Href);
                        menu.CloseComponent();
                    }
                }));
                drawer.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
