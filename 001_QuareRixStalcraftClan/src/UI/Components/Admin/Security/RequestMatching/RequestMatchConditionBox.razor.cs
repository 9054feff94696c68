/*
 * Razor component code-behind that shows one request-match condition and reports edits or removal
 * to its parent through callbacks carrying that condition.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Primitives;
using MudBlazor;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.Security.RequestMatching.Conditions;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching
{
    public partial class RequestMatchConditionBox
    {
        [Parameter]
        public IRequestMatchConditionInfo Condition { get; init; }
        [Parameter]
        public bool Disabled { get; init; }
        [Parameter]
        public EventCallback<IRequestMatchConditionInfo> Changed { get; set; }
        [Parameter]
        public EventCallback<IRequestMatchConditionInfo> RemovePressed { get; init; }

        /// <summary>
        /// Hands back the same Condition reference, not a copy, so the parent sees edits already
        /// made to it.
        /// </summary>
        protected Task OnChangedAsync() => Changed.InvokeAsync(Condition);
        /// <summary>
        /// Removal is left to the parent, which learns which condition to drop.
        /// </summary>
        private Task OnRemovePressedAsync() => RemovePressed.InvokeAsync(Condition);
    }
}
