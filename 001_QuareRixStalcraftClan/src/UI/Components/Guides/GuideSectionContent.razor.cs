/*
 * Wraps a guide section's ChildContent in a div with side margins, padding and a vertical flex
 * layout with gaps, so the children stack with even spacing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuideSectionContent : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "guide-section-content mx-2 px-3 d-flex flex-column gap-2 my-3");
            // This attribute is Blazor's CSS isolation scope marker; it must match the one in the
            // component's scoped stylesheet for those rules to apply to this div.
            __builder.AddAttribute(2, "b-o8na0no1ce");
            __builder.AddContent(3, ChildContent);
            __builder.CloseElement();
        }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }
    }
}
