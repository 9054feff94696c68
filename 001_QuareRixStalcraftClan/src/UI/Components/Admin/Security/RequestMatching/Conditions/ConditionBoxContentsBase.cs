/*
 * Base class for Blazor editors of a single request-match condition: subclasses change the bound
 * Condition in place and then call RaiseChangedAsync.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security.RequestMatching;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching.Conditions
{
    public class ConditionBoxContentsBase<TCondition> : ComponentBase 
        where TCondition : IRequestMatchConditionInfo
    {
        [Parameter, EditorRequired]
        public TCondition Condition { get; init; }
        [Parameter]
        public bool Disabled { get; init; }
        [Parameter]
        public EventCallback<IRequestMatchConditionInfo> Changed { get; set; }

        /// <summary>
        /// Passes the same mutated condition, typed as the interface, so one parent callback can
        /// handle every condition kind.
        /// </summary>
        protected Task RaiseChangedAsync() => this.Changed.InvokeAsync(this.Condition);
    }
}
