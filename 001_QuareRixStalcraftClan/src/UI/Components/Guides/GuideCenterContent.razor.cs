/*
 * Wraps arbitrary child content in a single flex div that centres and wraps its children. Gap and
 * SingleColumn decide the spacing and the direction through the generated class string.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Guides
{
    public class GuideCenterContent : ComponentBase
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
        public RenderFragment? ChildContent { get; set; }
        [Parameter]
        public int Gap { get; set; } = 3;
        [Parameter]
        public bool SingleColumn { get; set; } = false;
        /// <summary>
        /// Defaults produce "d-flex flex-row flex-wrap align-content-center align-center
        /// justify-center gap-3". SingleColumn swaps flex-row for flex-column, and Gap is inserted
        /// as-is into the gap-N class name.
        /// </summary>
        private string CssClass => $"d-flex {(SingleColumn ? "flex-column" : "flex-row")} flex-wrap align-content-center align-center justify-center gap-{Gap}";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", CssClass);
            // A null ChildContent still emits the empty styled div.
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }
}
