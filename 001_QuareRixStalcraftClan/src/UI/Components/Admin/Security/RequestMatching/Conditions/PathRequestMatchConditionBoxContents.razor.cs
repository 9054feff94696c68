/*
 * Renders an editor for a path match condition: a text field bound to Condition.Value and a
 * StringRequestMatchTypesDropdown bound to Condition.MatchType, placed side by side in a MudGrid.
 * Each edit writes straight into the condition object and then calls RaiseChangedAsync from the
 * base class. The text field is captured into _textField so it can be validated again after the
 * first render and whenever the match type changes, because its error depends on both fields. The
 * only check is a leading '/' for the StartsWith and NotStartsWith match types.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching.Conditions
{
    public class PathRequestMatchConditionBoxContents : ConditionBoxContentsBase<QuareRix.StalcraftClan.Security.RequestMatching.Conditions.PathRequestMatchConditionInfo>
    {
        /// <summary>
        /// Assigned by the reference capture while rendering, so it is null until the first render
        /// has run; AfterMatchTypeChangedAsync checks for null, while OnAfterRenderAsync relies on
        /// firstRender meaning the capture already happened.
        /// </summary>
        private MudTextField<string> _textField = null!;

        [Inject] private IUserContext UserContext { get; set; } = null!;
        [Inject] private IRenderLocation RenderLocation { get; set; } = null!;
        [Inject] private ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
        [Inject] private ITypedAuthorizationService AuthService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // On md screens and wider, the text field spans 8 of the 12 grid columns and the
            // dropdown spans 4. On xs screens each spans all 12, so they stack.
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
                    item.AddAttribute(9, "Label", "Path");
                    item.AddAttribute(10, "HelperText", "Request path to match against.");
                    // The validator ignores its argument and reads Condition.Value and
                    // Condition.MatchType. This lets AfterMatchTypeChangedAsync rerun the same
                    // check without a new text value.
                    item.AddAttribute(11, "Validation", new Func<string, string?>(Validation));
                    item.AddAttribute(12, "Disabled", Disabled);
                    item.AddAttribute(13, "Margin", Margin.Dense);
                    item.AddAttribute(14, "Variant", Variant.Text);
                    // Immediate makes the field push its value on each keystroke rather than on
                    // blur, so the condition and its change notification track typing.
                    item.AddAttribute(15, "Immediate", true);
                    item.AddAttribute(16, "FullWidth", true);
                    item.AddAttribute(17, "Value", Condition.Value);
                    item.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<string>(this, async value =>
                    {
                        // The condition is updated in place before notifying, so anything reacting
                        // to the change reads the new value.
                        Condition.Value = value;
                        await RaiseChangedAsync();
                    }));
                    item.AddComponentReferenceCapture(19, reference => _textField = (MudTextField<string>)reference);
                    item.CloseComponent();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(20, "\n    ");
                grid.OpenComponent<MudItem>(21);
                grid.AddAttribute(22, "xs", 12);
                grid.AddAttribute(23, "md", 4);
                grid.AddAttribute(24, "Class", "py-0");
                grid.AddAttribute(25, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<StringRequestMatchTypesDropdown>(26);
                    item.AddAttribute(27, "Label", "Path Matching");
                    item.AddAttribute(28, "Disabled", Disabled);
                    item.AddAttribute(29, "Variant", Variant.Text);
                    item.AddAttribute(30, "IsPathString", true);
                    item.AddAttribute(31, "Value", Condition.MatchType);
                    item.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<StringRequestMatchType>(this, async value =>
                    {
                        // A new match type can make the current value valid or invalid without any
                        // edit, so this goes through AfterMatchTypeChangedAsync instead of raising
                        // the change directly.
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
            // Validates once the field reference exists, so a value loaded from an existing
            // condition shows its error straight away instead of after the first edit.
            if (firstRender)
                await _textField.Validate();
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Returns an error message, or null when valid. A null or empty value always passes.
        /// Example: with StartsWith, "admin" gives the error and "/admin" passes; with a match type
        /// other than StartsWith or NotStartsWith, "admin" passes.
        /// </summary>
        private string? Validation(string value)
        {
            if (string.IsNullOrEmpty(Condition.Value))
                return null;

            if (Condition.MatchType == StringRequestMatchType.StartsWith || Condition.MatchType == StringRequestMatchType.NotStartsWith)
            {
                if (!Condition.Value.StartsWith('/'))
                    return "Path must start with '/'.";
            }
            return null;
        }

        /// <summary>
        /// Validates first so the field's error state reflects the new match type, then notifies.
        /// The null check covers a change that arrives before the field reference is captured.
        /// </summary>
        private async Task AfterMatchTypeChangedAsync()
        {
            if (_textField != null)
                await _textField.Validate();
            await RaiseChangedAsync();
        }
    }
}
