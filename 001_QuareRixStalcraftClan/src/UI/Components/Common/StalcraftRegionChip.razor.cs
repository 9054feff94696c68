/*
 * Renders a chip for a required region whose width depends on Size.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public partial class StalcraftRegionChip : ComponentBase
    {
        /// <summary>Size of the chip.</summary>
        [Parameter]
        public Size Size { get; init; } = Size.Medium;
        /// <summary>Region for the chip.</summary>
        [Parameter, EditorRequired]
        public StalcraftRegion Region { get; init; }

        /// <summary>
        /// Small gives 38px and Large gives 62px. Medium and any other size fall through to 50px.
        /// </summary>
        private string GetStyle() => Size switch
        {
            Size.Small => $"width: 38px;",
            Size.Large => $"width: 62px;",
            _ => $"width: 50px;"
        };
    }
}
