/*
 * Renders a footer entry as a flex div holding an optional MudBlazor icon and an anchor around the
 * child content. A non-blank Href gives a plain navigation link whose target follows NewTab;
 * otherwise the anchor has no href and forwards clicks to OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components
{
    public class FooterLink : ComponentBase
    {
        [Parameter] public string Class { get; set; }
        [Parameter] public string Icon { get; set; }
        [Parameter] public string Href { get; set; }
        /// <summary>
        /// Defaults to true, so links open in a new tab ("_blank") unless a caller passes false.
        /// </summary>
        [Parameter] public bool NewTab { get; set; } = true;
        [Parameter, EditorRequired] public RenderFragment ChildContent { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; init; }

        [Inject] private IUserContext UserContext { get; set; }
        [Inject] private IRenderLocation RenderLocation { get; set; }
        [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject] private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Caller classes go last; a null Class leaves only a trailing space.
        /// </summary>
        private string CssClass => $"d-flex align-center mb-1 footer-item cursor-pointer {Class}";
        private string Target => NewTab ? "_blank" : "_self";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", CssClass);

            // The icon is skipped only for null or empty; a whitespace-only Icon is still passed
            // to MudIcon.
            if (!string.IsNullOrEmpty(Icon))
            {
                builder.OpenComponent<MudIcon>(2);
                builder.AddComponentParameter(3, nameof(MudIcon.Icon), Icon);
                builder.AddComponentParameter(4, nameof(MudIcon.Size), Size.Small);
                builder.AddComponentParameter(5, nameof(MudIcon.Color), Color.Inherit);
                builder.AddComponentParameter(6, nameof(MudIcon.Class), "mr-2");
                builder.CloseComponent();
            }

            // Href uses the stricter whitespace check, so an Href of spaces takes the
            // click-handler branch instead of rendering a link.
            if (!string.IsNullOrWhiteSpace(Href))
            {
                // The two branches use separate sequence numbers, so the renderer treats a change
                // of branch as a different element.
                builder.OpenElement(7, "a");
                builder.AddAttribute(8, "href", Href);
                builder.AddAttribute(9, "target", Target);
                builder.AddContent(10, ChildContent);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(11, "a");
                // Wraps OnClick so the click handler is bound to this component.
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                builder.AddContent(13, ChildContent);
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
