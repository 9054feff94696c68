/*
 * Holds a MudBlazor popover's open state as a two-way bindable Open and OpenChanged pair, with
 * placement origins that can only be set when the component is created.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components
{
    public partial class StalcraftServerTimePopover : ComponentBase
    {
        [Parameter] public bool Open { get; set; }
        [Parameter] public EventCallback<bool> OpenChanged { get; set; }

        [Parameter] public Origin TransformOrigin { get; init; } = Origin.TopCenter;
        [Parameter] public Origin AnchorOrigin { get; init; } = Origin.BottomCenter;

        /// <summary>
        /// A click reports the toggled value through OpenChanged instead of setting Open, so the
        /// parent supplies the new state.
        /// </summary>
        private Task OnClickAsync()
            => OpenChanged.InvokeAsync(!Open);
    }
}
