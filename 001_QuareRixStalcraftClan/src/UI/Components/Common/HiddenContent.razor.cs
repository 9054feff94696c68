using Microsoft.AspNetCore.Components;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    /// <summary> Displays a hidden container with pre-rendered content. </summary>
    public partial class HiddenContent : ComponentBase
    {
        /// <summary>Component display content.</summary>
        [Parameter]
        public RenderFragment ChildContent { get; init; }

        /// <summary>
        /// Defaults to true, so content is hidden unless the caller passes false explicitly.
        /// </summary>
        [Parameter]
        public bool Hidden { get; init; } = true;
        /// <summary>
        /// Uses display none rather than skipping the render, so the child content stays rendered
        /// and keeps its state while hidden.
        /// </summary>
        private string Style => Hidden ? "display: none;" : null;
    }
}
