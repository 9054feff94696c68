/*
 * Shows arbitrary child content inside a compact MudAlert with normal severity and the text
 * variant, so it reads as a quiet callout rather than a warning. BuildRenderTree builds the
 * component tree by hand and places the child content in a vertical MudStack. On every render it
 * calls GetCssClass, which merges the fixed info-field class with the caller's Class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using MudBlazor.Utilities;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common.InfoFields
{
    public class InfoField : ComponentBase
    {
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter]
        public string Icon { get; set; }

        /// <summary>
        /// Passed to MudAlert as NoIcon, so true hides the icon even when Icon is set.
        /// </summary>
        [Parameter]
        public bool DisableIcon { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Class { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 12 are constants that Blazor's diffing uses to match frames
            // between renders, so each must stay unique and fixed at its call site.
            builder.OpenComponent<MudAlert>(0);
            builder.AddComponentParameter(1, "Dense", true);
            builder.AddComponentParameter(2, "Icon", Icon);
            builder.AddComponentParameter(3, "NoIcon", DisableIcon);
            builder.AddComponentParameter(4, "Severity", Severity.Normal);
            builder.AddComponentParameter(5, "Variant", Variant.Text);
            builder.AddComponentParameter(6, "Class", GetCssClass());
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(alertContent =>
            {
                alertContent.OpenComponent<MudStack>(8);
                alertContent.AddComponentParameter(9, "Row", false);
                alertContent.AddComponentParameter(10, "Spacing", 1);
                // The MudStack is vertical with spacing 1, so multi-part child content is laid out
                // one item under another.
                alertContent.AddAttribute(11, "ChildContent", (RenderFragment)(stackContent =>
                {
                    stackContent.AddContent(12, ChildContent);
                }));
                alertContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Starts from the fixed info-field class and appends Class; for example, Class "mt-2"
        /// builds "info-field mt-2".
        /// </summary>
        private string GetCssClass()
        {
            CssBuilder builder = new CssBuilder("info-field");

            // AddClass returns the builder, which is assigned back so the added class is kept for
            // Build.
            builder = builder.AddClass(Class);

            return builder.Build();
        }
    }
}
