/*
 * Renders a MudImage whose Src is replaced, on every render, by the injected CDN resolver's result
 * before the base markup is built.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI
{
    public sealed class CdnMudImage : MudImage
    {
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; init; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.Src = CdnUrlResolver.ResolveURL(base.Src);
            base.BuildRenderTree(builder);
        }
    }
}
