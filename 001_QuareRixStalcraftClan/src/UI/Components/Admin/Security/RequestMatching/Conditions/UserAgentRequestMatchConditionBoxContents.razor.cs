/*
 * Renders an editor for a user-agent match condition: a text field for Condition.Value next to a
 * StringRequestMatchTypesDropdown for Condition.MatchType inside a MudGrid. Each edit writes into
 * the condition object and then calls RaiseChangedAsync from the base class. Unlike the path and
 * query editors, no Validation function is passed to the field, and the dropdown gets no path or
 * query flag. The field is still captured and validated after the first render and after each
 * match type change.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching.Conditions
{
    public class UserAgentRequestMatchConditionBoxContents : ConditionBoxContentsBase<QuareRix.StalcraftClan.Security.RequestMatching.Conditions.UserAgentRequestMatchConditionInfo>
    {
        /// <summary>
        /// Set by the reference capture during rendering and null before the first render.
        /// OnAfterRenderAsync uses it only once firstRender is true; AfterMatchTypeChangedAsync
        /// checks it for null.
        /// </summary>
        private MudTextField<string> _textField = null!;

        [Inject] private IUserContext UserContext { get; set; } = null!;
        [Inject] private IRenderLocation RenderLocation { get; set; } = null!;
        [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
        [Inject] private ITypedAuthorizationService AuthService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Below md the field and the dropdown each span 12 columns and stack. From md up they
            // share one row as 8 and 4.
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Class", "flex-grow-1");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(3);
                grid.AddAttribute(4, "xs", 12);
                grid.AddAttribute(5, "md", 8);
                grid.AddAttribute(6, "Class", "py-0");
                grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(8);
                    item.AddAttribute(9, "Label", "User Agent");
                    item.AddAttribute(10, "HelperText", "Request user-agent.");
                    item.AddAttribute(11, "Disabled", Disabled);
                    item.AddAttribute(12, "Margin", Margin.Dense);
                    item.AddAttribute(13, "Variant", Variant.Text);
                    // Sends the value on each keystroke rather than on blur, so the condition is
                    // updated while the user types.
                    item.AddAttribute(14, "Immediate", true);
                    item.AddAttribute(15, "FullWidth", true);
                    item.AddAttribute(16, "Value", Condition.Value);
                    item.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, async value =>
                    {
                        // The condition object is mutated before the change is raised, so
                        // listeners see the new user-agent text.
                        Condition.Value = value;
                        await RaiseChangedAsync();
                    }));
                    item.AddComponentReferenceCapture(18, reference => _textField = (MudTextField<string>)reference);
                    item.CloseComponent();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(19, "\n    ");
                grid.OpenComponent<MudItem>(20);
                grid.AddAttribute(21, "xs", 12);
                grid.AddAttribute(22, "md", 4);
                grid.AddAttribute(23, "Class", "py-0");
                grid.AddAttribute(24, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<StringRequestMatchTypesDropdown>(25);
                    item.AddAttribute(26, "Label", "User Agent Matching");
                    item.AddAttribute(27, "Disabled", Disabled);
                    item.AddAttribute(28, "Variant", Variant.Text);
                    item.AddAttribute(29, "Value", Condition.MatchType);
                    item.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<StringRequestMatchType>(this, async value =>
                    {
                        // The new match type is stored first, so the revalidation and notification
                        // in AfterMatchTypeChangedAsync both see it.
                        Condition.MatchType = value;
                        await AfterMatchTypeChangedAsync();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Validates on first render, after the field reference has been captured.
            if (firstRender)
                await _textField.Validate();
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Revalidates the field, skipping this when the reference is not yet captured, then raises
        /// the change.
        /// </summary>
        private async Task AfterMatchTypeChangedAsync()
        {
            if (_textField != null)
                await _textField.Validate();
            await RaiseChangedAsync();
        }
    }
}
