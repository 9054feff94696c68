using Microsoft.AspNetCore.Components;
using MudBlazor;
using MudBlazor.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
	public partial class HidingProgressLinear : ComponentBase
	{
        /// <summary> The color of the progress bar. </summary>
        [Parameter]
        public Color Color { get; init; }

        /// <summary> The Size of the progress bar . </summary>
        [Parameter]
        public Size Size { get; init; } = Size.Small;

        /// <summary> If true, the progress bar is indeterminate, i.e. shows an animation rather than a percentage. </summary>
        [Parameter]
        public bool Indeterminate { get; init; }

        /// <summary> If true, the progress bar is invisible, but takes up space in the layout. </summary>
        [Parameter]
        public bool Hide { get; init; } = false;

        /// <summary> Appends additional classes. </summary>
        [Parameter]
        public string Class { get; init; }

        /// <summary> Appends additional styles. </summary>
        [Parameter]
        public string Style { get; init; }

        /// <summary>Component display content.</summary>
        [Parameter]
        public RenderFragment ChildContent { get; init; }

        /// <summary>
        /// Adds the "invisible" class rather than removing the bar, so it keeps its layout space
        /// and the page does not jump when loading finishes.
        /// </summary>
        private string GetCssClass()
            => new CssBuilder(Class)
                .AddClass("invisible", Hide)
                .Build();
    }
}
