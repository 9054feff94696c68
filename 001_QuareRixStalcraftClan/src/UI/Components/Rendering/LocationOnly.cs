/*
 * Renders child content only when the current render location equals Location. ClientOnly and
 * ServerOnly preset that value in their constructors.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
namespace QuareRix.StalcraftClan.UI.Components.Rendering
{
    public class RenderingLocationOnly : ComponentBase
    {
        [Inject]
        private IRenderLocation RenderLocation { get; init; }

        [Parameter]
        public RenderLocation Location { get; set; }
        [Parameter, EditorRequired]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (this.RenderLocation.RenderLocation != this.Location)
                return;

            builder.AddContent(1, this.ChildContent);
        }
    }

    public sealed class ClientOnly : RenderingLocationOnly
    {
        public ClientOnly() : base() 
        { 
            // Preset before parameters are applied; an explicit Location parameter from a parent
            // still replaces it.
            this.Location = RenderLocation.Client;
        }
    }

    public sealed class ServerOnly : RenderingLocationOnly
    {
        public ServerOnly() : base() 
        {
            this.Location = RenderLocation.Server;
        }
    }
}
