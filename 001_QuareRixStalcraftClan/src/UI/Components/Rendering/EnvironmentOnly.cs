/*
 * Renders child content only when the current environment name equals Environment, ignoring case.
 * DevelopmentOnly and ProductionOnly preset the name in their constructors.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
namespace QuareRix.StalcraftClan.UI.Components.Rendering
{
    public class RenderingEnvironmentOnly : ComponentBase
    {
        [Inject]
        private IRenderLocation RenderLocation { get; init; }

        [Parameter]
        public string Environment { get; set; }
        [Parameter, EditorRequired]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null Environment never equals a name, so in that case nothing is rendered.
            if (!this.RenderLocation.EnvironmentName.Equals(this.Environment, StringComparison.OrdinalIgnoreCase))
                return;

            builder.AddContent(1, this.ChildContent);
        }
    }

    public sealed class DevelopmentOnly : RenderingEnvironmentOnly
    {
        public DevelopmentOnly() : base()
        {
            // Set before parameters are applied, so a parent that passes Environment explicitly
            // replaces this value.
            this.Environment = "Development";
        }
    }

    public sealed class ProductionOnly : RenderingEnvironmentOnly
    {
        public ProductionOnly() : base()
        {
            this.Environment = "Production";
        }
    }
}
