/*
 * Wraps arbitrary content in a MudBlazor paper panel with an optional heading, and while Loading
 * is true replaces the body with a centered indeterminate progress spinner. Callers supply
 * TitleContent and ChildContent as render fragments. The title is drawn whether or not Loading is
 * set; only the body is swapped out.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Components;
using QuareRix.StalcraftClan.UI.Components.Common;

namespace QuareRix.StalcraftClan.UI.Components.Admin
{
    public class DashboardBox : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public RenderFragment TitleContent { get; set; }
        [Parameter]
        public bool Loading { get; set; }
        [Parameter]
        public string LoadingStyle { get; set; }
        [Parameter]
        public Size LoadingSize { get; set; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Each integer argument is a sequence number that Blazor's diffing uses to pair frames
        /// between renders, so each stays fixed to its call site and the numbers rise through the
        /// method.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Elevation 1 gives a light shadow and the pa-4 class adds padding on all sides of the
            // panel.
            __builder.OpenComponent<MudBlazor.MudPaper>(0);
            __builder.AddComponentParameter(1, "Elevation", (object)1);
            __builder.AddComponentParameter(2, "Class", (object)"pa-4");
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) => {
                // A null TitleContent leaves out the heading element entirely, so no empty h3 and
                // no mb-3 gap appear above the body.
                if (TitleContent != null)
                {
                    __builder2.OpenComponent<MudBlazor.MudText>(4);
                    __builder2.AddComponentParameter(5, "Typo", (object)Typo.h3);
                    __builder2.AddComponentParameter(6, "Class", (object)"mb-3");
                    __builder2.AddAttribute(7, "ChildContent", (RenderFragment)((__builder3) => {
                        __builder3.AddContent(8, TitleContent);
                    }
                    ));
                    __builder2.CloseComponent();
                }
                // While Loading is true ChildContent is never invoked, so values the caller's
                // fragment reads are not evaluated until loading ends.
                if (!Loading)
                {
                    __builder2.AddContent(9, ChildContent);
                }
                else
                {
                    // The full-width grid item with flex centering keeps the spinner in the middle
                    // of the panel. If LoadingSize and LoadingStyle are left unset, they pass
                    // through as the enum's default value and null.
                    __builder2.OpenComponent<MudBlazor.MudItem>(10);
                    __builder2.AddComponentParameter(11, "xs", (object)12);
                    __builder2.AddComponentParameter(12, "Class", (object)"d-flex flex-row justify-center text-align-center");
                    __builder2.AddAttribute(13, "ChildContent", (RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<MudBlazor.MudProgressCircular>(14);
                        __builder3.AddComponentParameter(15, "Indeterminate", (object)true);
                        __builder3.AddComponentParameter(16, "Size", (object)LoadingSize);
                        __builder3.AddComponentParameter(17, "Color", (object)Color.Primary);
                        __builder3.AddComponentParameter(18, "Style", (object)LoadingStyle);
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
            }
            ));
            __builder.CloseComponent();
        }
    }
}
