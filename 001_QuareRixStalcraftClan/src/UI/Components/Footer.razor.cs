/*
 * Renders the site footer as one centered, wrapping row of links. Three external links come from
 * AppInfo and two are site routes. They are followed by a Donate entry that opens the donate
 * dialog through the injected dialog service, and by a caption with the app version. RenderLink
 * emits each plain link inside its own render region, so all of them can share the same inner
 * sequence numbers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace QuareRix.StalcraftClan.UI.Components
{
    /// <summary>
    /// Site footer: community and donation links, the FAQ and legal pages, and the app version.
    /// </summary>
    public class Footer : ComponentBase
    {
        [Inject]
        private IDialogService Dialogs { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "Wrap", Wrap.Wrap);
            builder.AddComponentParameter(3, "Justify", Justify.Center);
            builder.AddComponentParameter(4, "Spacing", 4);
            builder.AddComponentParameter(5, "Class", "mt-8 mb-4");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(row =>
            {
                // Sequence numbers 7 to 11 are distinct for each call. Inside each call's region,
                // the numbers start again at 0.
                RenderLink(row, 7, Icons.Custom.Brands.Discord, AppInfo.DiscordInvite, true, "Discord");
                RenderLink(row, 8, Icons.Material.Filled.Person, AppInfo.AuthorWebsite, true, AppInfo.AuthorName);
                RenderLink(row, 9, Icons.Material.Filled.VolunteerActivism, AppInfo.ProjectPatreonLink, true, "Patreon");
                // NewTab is true only for the three external AppInfo addresses. The site's own
                // routes open in place.
                RenderLink(row, 10, Icons.Material.Filled.Help, "/faq", false, "FAQ");
                RenderLink(row, 11, Icons.Material.Filled.Policy, "/terms-and-privacy", false, "Terms and Privacy");

                // This FooterLink has no Href: it reacts only to clicks, opening the donate
                // dialog.
                row.OpenComponent<FooterLink>(12);
                row.AddComponentParameter(13, "Icon", Icons.Material.Filled.Favorite);
                row.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Dialogs.OpenDonateDialog()));
                row.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, "Donate")));
                row.CloseComponent();

                row.OpenComponent<MudText>(17);
                row.AddComponentParameter(18, "Typo", Typo.caption);
                row.AddComponentParameter(19, "Class", "mb-1");
                row.AddAttribute(20, "ChildContent", (RenderFragment)(text =>
                {
                    // The literal "v" and AppInfo.Version are added as two separate content
                    // frames, which render next to each other as "v" followed by the version.
                    text.AddContent(21, "v");
                    text.AddContent(22, AppInfo.Version);
                }));
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// OpenRegion gives each call its own sequence space. This is why the fixed numbers 0 to 5
        /// can repeat across calls without confusing the diff, as long as each caller passes a
        /// sequence number that is unique within its parent.
        /// </summary>
        private static void RenderLink(RenderTreeBuilder builder, int sequence, string icon, string href, bool newTab, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FooterLink>(0);
            builder.AddComponentParameter(1, "Icon", icon);
            builder.AddComponentParameter(2, "Href", href);
            builder.AddComponentParameter(3, "NewTab", newTab);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
