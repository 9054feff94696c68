/*
 * Renders a full-height, centered page with an h2 heading "Authorizing with Discord..." above a
 * spinning Discord image that CdnMudImage loads from "/img/spinning-discord.gif". The component
 * has no parameters, and its render tree is fixed on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public class AuthorizingWithDiscordPage : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are constants for each call site, so Blazor can diff renders by
            // position. They only need to be unique and stable, not contiguous.
            builder.OpenElement(0, "article");
            builder.AddAttribute(1, "class", "d-flex flex-column justify-center align-center text-center page");
            builder.AddAttribute(2, "style", "width: 100%; min-height: 100vh;");
            builder.OpenComponent<MudText>(3);
            builder.AddComponentParameter(4, "Typo", Typo.h2);
            builder.AddComponentParameter(5, "Class", "mb-3");
            // The heading text goes in as a ChildContent RenderFragment. Its sequence 7 belongs to
            // the fragment's own builder, not to the outer article.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(7, "Authorizing with Discord...")));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n    ");
            builder.OpenComponent<CdnMudImage>(9);
            builder.AddComponentParameter(10, "Alt", "Discord");
            builder.AddComponentParameter(11, "Src", "/img/spinning-discord.gif");
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
