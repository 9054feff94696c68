/*
 * Renders a guide's title as an h1 with the guide-title class, holding Text as plain text content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuideHeader : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; } = default!;
        [Inject]
        private IRenderLocation RenderLocation { get; set; } = default!;
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; } = default!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = default!;

        [Parameter, EditorRequired]
        public string? Text { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The heading is always emitted; a null Text just leaves it without content.
            builder.OpenElement(0, "h1");
            builder.AddAttribute(1, "class", "guide-title");
            builder.AddContent(2, Text);
            builder.CloseElement();
        }
    }
}
