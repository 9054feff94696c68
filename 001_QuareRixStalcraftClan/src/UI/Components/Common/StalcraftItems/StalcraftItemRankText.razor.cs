/*
 * Renders a MudBlazor MudText whose CSS class puts a color class chosen from the item's rank ahead
 * of any caller-supplied class. Typography, inline style and child content pass through unchanged.
 * The render tree is built by hand in code, not from markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using MudBlazor.Utilities;
using QuareRix.StalcraftClan.Items;
using QuareRix.StalcraftClan.UI.Items;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common.StalcraftItems
{
    public class StalcraftItemRankText : ComponentBase
    {
        /// <summary>
        /// Rebuilt on every render, so changing Rank or Class takes effect on the next render.
        /// </summary>
        private string CssClass => new CssBuilder(Rank.GetColorCssClass())
            .AddClass(Class)
            .Build();
        
        /// <summary>
        /// EditorRequired only produces a design-time warning, so nothing here checks at runtime
        /// that Rank was set.
        /// </summary>
        [Parameter, EditorRequired]
        public StalcraftItemRank Rank { get; init; }
        [Parameter]
        public RenderFragment ChildContent { get; init; }
        [Parameter]
        public Typo Typo { get; init; }
        [Parameter]
        public string Class { get; init; }
        [Parameter]
        public string Style { get; init; }

        #region Injects
        [Inject]
        private global::QuareRix.StalcraftClan.Security.IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private global::QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }
        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            // The literal sequence numbers let Blazor's diff match frames across renders, so keep
            // them fixed when editing.
            builder.AddComponentParameter(1, "Typo", Typo);
            builder.AddComponentParameter(2, "Class", CssClass);
            builder.AddComponentParameter(3, "Style", Style);
            // Wraps ChildContent in a new fragment, and a null ChildContent renders nothing inside
            // the text.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, ChildContent)));
            builder.CloseComponent();
        }
    }
}
