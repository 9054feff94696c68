/*
 * Shows quest text inside a dense, filled MudAlert with Normal severity. An optional caption line,
 * DisclaimerText, comes first and is followed by a line break, then the caller's ChildContent.
 * Icon carries SVG path markup to the alert, and an empty Icon hides the icon slot.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuideQuestText : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudAlert>(0);
            __builder.AddComponentParameter(1, "Severity", Severity.Normal);
            __builder.AddComponentParameter(2, "Variant", Variant.Filled);
            __builder.AddComponentParameter(3, "Dense", true);
            __builder.AddComponentParameter(4, "Icon", Icon);
            // NoIcon uses IsNullOrEmpty, so a whitespace-only Icon still counts as an icon. The
            // DisclaimerText check below uses IsNullOrWhiteSpace instead.
            __builder.AddComponentParameter(5, "NoIcon", string.IsNullOrEmpty(Icon));
            __builder.AddAttribute(6, "ChildContent", (RenderFragment)((__builder2) =>
            {
                // Setting DisclaimerText to null, empty or whitespace removes both the caption and
                // the br that follows it, so the quest text starts at the top of the alert.
                if (!string.IsNullOrWhiteSpace(DisclaimerText))
                {
                    __builder2.OpenComponent<MudText>(7);
                    __builder2.AddComponentParameter(8, "Typo", Typo.caption);
                    __builder2.AddAttribute(9, "ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.AddContent(10, DisclaimerText);
                    }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(11, "<br>");
                }
                // ChildContent always renders after the optional caption. It is EditorRequired
                // because the alert has no other body.
                __builder2.AddContent(12, ChildContent);
            }));
            __builder.CloseComponent();
        }

        [Parameter, EditorRequired]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public string DisclaimerText { get; set; } = "Quest text:";
        /// <summary>
        /// The default value is inline SVG path markup for MudAlert's icon; a replacement must be
        /// the same kind of markup, or an empty string to hide the icon.
        /// </summary>
        [Parameter]
        public string Icon { get; set; } = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 3h-4.18C14.4 1.84 13.3 1 12 1c-1.3 0-2.4.84-2.82 2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-6 15h-2v-2h2v2zm0-4h-2V8h2v6zm-1-9c-.55 0-1-.45-1-1s.45-1 1-1 1 .45 1 1-.45 1-1 1z\"/>";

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
