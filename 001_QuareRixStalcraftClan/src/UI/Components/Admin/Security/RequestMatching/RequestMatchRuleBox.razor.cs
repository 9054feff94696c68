/*
 * Renders one request-match rule as a MudBlazor card and edits the rule in place. The header has
 * an enable switch, the note (shown as text or as an editable field), a note-edit toggle and a
 * delete button. The body lists the rule's conditions or a warning when it has none, followed by a
 * menu for adding conditions. Every edit writes straight into the `Rule` instance and then raises
 * `Changed` with that same instance, so the parent owns saving. Removal of the whole rule is only
 * requested through `RemovePressed`; the card never deletes itself.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Utilities;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching
{
    public class RequestMatchRuleBox : ComponentBase
    {
        /// <summary>
        /// SVG path markup, passed as the `Icon` value of the note-edit toggle in its untoggled
        /// state.
        /// </summary>
        private const string EditIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18.41 5.8L17.2 4.59c-.78-.78-2.05-.78-2.83 0l-2.68 2.68L3 15.96V20h4.04l8.74-8.74 2.63-2.63c.79-.78.79-2.05 0-2.83zM6.21 18H5v-1.21l8.66-8.66 1.21 1.21L6.21 18zM11 20l4-4h6v4H11z\"/>";
        /// <summary>
        /// Shown by the note-edit toggle while note editing is on.
        /// </summary>
        private const string ConfirmIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
        /// <summary>
        /// Icon markup for the button that raises `RemovePressed`.
        /// </summary>
        private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zm2.46-7.12l1.41-1.41L12 12.59l2.12-2.12 1.41 1.41L13.41 14l2.12 2.12-1.41 1.41L12 15.41l-2.12 2.12-1.41-1.41L10.59 14l-2.13-2.12zM15.5 4l-1-1h-5l-1 1H5v2h14V4z\"/>";

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }


        [Parameter]
        [EditorRequired]
        public RequestMatchRuleInfo Rule { get; init; }
        [Parameter]
        public bool Disabled { get; init; }
        [Parameter]
        public bool HighlightMatch { get; init; }

        /// <summary>
        /// Raised after every change to the rule, its note or its conditions, always with the same
        /// `Rule` instance.
        /// </summary>
        [Parameter]
        public EventCallback<RequestMatchRuleInfo> Changed { get; set; }
        /// <summary>
        /// Only signals the request; the parent decides whether and how to remove the rule.
        /// </summary>
        [Parameter]
        public EventCallback<RequestMatchRuleInfo> RemovePressed { get; init; }

        /// <summary>
        /// Purely local UI state: toggling it neither changes the rule nor raises `Changed`.
        /// </summary>
        private bool _editNote;

        /// <summary>
        /// A highlighted match lifts the card to elevation 7; otherwise it stays at 1.
        /// </summary>
        private int Elevation => HighlightMatch ? 7 : 1;
        private string CssClass
        {
            get
            {
                // The dense class is always present; the red highlight and border classes are
                // added only when `HighlightMatch` is true.
                return new CssBuilder("mud-card-dense")
                    .AddClass("color-highlight-red border-2-red", HighlightMatch)
                    .Build();
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals tied to each source position, so the renderer can
        /// match frames between renders; reusing or reordering them would make diffing mismatch
        /// components.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Elevation", Elevation);
            builder.AddComponentParameter(2, "Class", CssClass);
            // The card body is split into header and content fragments built by the methods below.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(4);
                card.AddAttribute(5, "ChildContent", (RenderFragment)BuildHeader);
                card.CloseComponent();
                card.AddMarkupContent(61, "\n    ");
                card.OpenComponent<MudCardContent>(62);
                card.AddAttribute(63, "ChildContent", (RenderFragment)BuildContent);
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder header)
        {
            header.OpenComponent<MudStack>(6);
            header.AddComponentParameter(7, "Row", true);
            header.AddComponentParameter(8, "Justify", (Justify?)Justify.SpaceBetween);
            header.AddComponentParameter(9, "AlignItems", (AlignItems?)AlignItems.Center);
            header.AddComponentParameter(10, "Class", "w-100 pb-1 pt-n1");
            header.AddComponentParameter(11, "Spacing", 2);
            // The outer row spreads two inner stacks apart: switch and note on the left, growing
            // to fill space, and the buttons pushed to the right.
            header.AddAttribute(12, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudStack>(13);
                row.AddComponentParameter(14, "Row", true);
                row.AddComponentParameter(15, "Spacing", 1);
                row.AddComponentParameter(16, "AlignItems", (AlignItems?)AlignItems.Center);
                row.AddComponentParameter(17, "Justify", (Justify?)Justify.FlexStart);
                row.AddComponentParameter(18, "Class", "flex-grow-1");
                row.AddAttribute(19, "ChildContent", (RenderFragment)BuildStateAndNote);
                row.CloseComponent();
                row.AddMarkupContent(40, "\n            ");
                row.OpenComponent<MudStack>(41);
                row.AddComponentParameter(42, "Row", true);
                row.AddComponentParameter(43, "Spacing", 1);
                row.AddComponentParameter(44, "AlignItems", (AlignItems?)AlignItems.Center);
                row.AddComponentParameter(45, "Justify", (Justify?)Justify.FlexEnd);
                row.AddAttribute(46, "ChildContent", (RenderFragment)BuildButtons);
                row.CloseComponent();
            }));
            header.CloseComponent();
        }

        private void BuildStateAndNote(RenderTreeBuilder builder)
        {
            // The switch stays usable when the rule is off, since it is the only way to turn the
            // rule back on.
            builder.OpenComponent<MudSwitch<bool>>(20);
            builder.AddComponentParameter(21, "Color", Color.Secondary);
            builder.AddComponentParameter(22, "Disabled", Disabled);
            builder.AddComponentParameter(23, "Value", Rule.IsEnabled);
            // Sets `IsEnabled` before raising `Changed`, so the parent receives the updated value.
            builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<bool>(this, async value =>
            {
                Rule.IsEnabled = value;
                await RaiseChangedAsync();
            }));
            builder.CloseComponent();

            // Three outcomes: not editing with a non-blank note shows the note as a heading;
            // editing shows the text field even when the note is empty; not editing with a blank
            // or whitespace note shows only the switch.
            if (!_editNote && !string.IsNullOrWhiteSpace(Rule.Note))
            {
                builder.OpenComponent<MudText>(25);
                builder.AddComponentParameter(26, "Typo", Typo.h5);
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddContent(28, Rule.Note)));
                builder.CloseComponent();
                // Returning here keeps the text field out of the read-only case.
                return;
            }
            if (_editNote)
            {
                builder.OpenComponent<MudTextField<string>>(29);
                builder.AddComponentParameter(30, "Variant", Variant.Filled);
                builder.AddComponentParameter(31, "Disabled", Disabled);
                builder.AddComponentParameter(32, "Label", "Note");
                // The 150 ms debounce delays `ValueChanged` while typing, so `Changed` fires after
                // a pause rather than on every keystroke.
                builder.AddComponentParameter(33, "DebounceInterval", 150d);
                builder.AddComponentParameter(34, "Clearable", true);
                builder.AddComponentParameter(35, "Margin", Margin.Dense);
                builder.AddComponentParameter(36, "FullWidth", true);
                builder.AddComponentParameter(37, "MaxLength", 64);
                // Note length is capped at 64 characters by the field's `MaxLength`.
                builder.AddComponentParameter(38, "Value", Rule.Note);
                builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this, async value =>
                {
                    Rule.Note = value;
                    await RaiseChangedAsync();
                }));
                builder.CloseComponent();
            }
        }

        private void BuildButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudToggleIconButton>(47);
            builder.AddComponentParameter(48, "Icon", EditIcon);
            builder.AddComponentParameter(49, "ToggledIcon", ConfirmIcon);
            builder.AddComponentParameter(50, "Color", Color.Primary);
            builder.AddComponentParameter(51, "ToggledColor", Color.Tertiary);
            builder.AddComponentParameter(52, "Disabled", Disabled);
            // The toggle is bound to `_editNote`. Confirming (toggling off) only hides the field,
            // because each keystroke has already been written into `Rule.Note`.
            builder.AddComponentParameter(53, "Toggled", _editNote);
            builder.AddComponentParameter(54, "ToggledChanged", EventCallback.Factory.Create<bool>(this, value =>
            {
                _editNote = value;
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(55, "\n                ");
            builder.OpenComponent<MudIconButton>(56);
            builder.AddComponentParameter(57, "Icon", DeleteIcon);
            builder.AddComponentParameter(58, "Color", Color.Error);
            builder.AddComponentParameter(59, "Disabled", Disabled);
            // Clicking delete forwards the rule to `RemovePressed` through `OnRemovePressedAsync`.
            builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnRemovePressedAsync));
            builder.CloseComponent();
        }

        private void BuildContent(RenderTreeBuilder content)
        {
            content.OpenComponent<MudStack>(64);
            content.AddComponentParameter(65, "Spacing", 8);
            content.AddAttribute(66, "ChildContent", (RenderFragment)(builder =>
            {
                // The `?.` check sends both a null and an empty condition list to the warning
                // branch.
                if (Rule.Conditions?.Any() == true)
                {
                    foreach (IRequestMatchConditionInfo condition in Rule.Conditions)
                    {
                        // All condition boxes share sequence 67, so on re-render they are matched
                        // by their position in the loop rather than by identity.
                        builder.OpenComponent<RequestMatchConditionBox>(67);
                        builder.AddComponentParameter(68, "Condition", condition);
                        // A condition box edits its condition object in place; its `Changed`
                        // payload is ignored and the whole rule is reported instead.
                        builder.AddComponentParameter(69, "Changed", EventCallback.Factory.Create<IRequestMatchConditionInfo>(this, RaiseChangedAsync));
                        // Conditions are locked when the card is disabled or the rule is switched
                        // off; for example, `Disabled` false with `IsEnabled` false still gives
                        // the boxes `Disabled` true.
                        builder.AddComponentParameter(70, "Disabled", Disabled || !Rule.IsEnabled);
                        builder.AddComponentParameter(71, "RemovePressed", EventCallback.Factory.Create<IRequestMatchConditionInfo>(this, OnConditionRemovePressedAsync));
                        builder.CloseComponent();
                    }
                }
                else
                {
                    builder.OpenComponent<MudAlert>(72);
                    builder.AddComponentParameter(73, "Variant", Variant.Text);
                    builder.AddComponentParameter(74, "Dense", true);
                    builder.AddComponentParameter(75, "Severity", Severity.Warning);
                    builder.AddAttribute(76, "ChildContent", (RenderFragment)(alert =>
                        alert.AddMarkupContent(77, "\n                    This rule has no conditions specified. It'll always match when enabled.\n                ")));
                    builder.CloseComponent();
                }
                // The add menu is hidden entirely while the rule is disabled, which matches the
                // locked condition boxes above.
                if (Rule.IsEnabled)
                {
                    builder.OpenComponent<CreateMatchConditionMenu>(78);
                    builder.AddComponentParameter(79, "Disabled", Disabled);
                    builder.AddComponentParameter(80, "Created", EventCallback.Factory.Create<IRequestMatchConditionInfo>(this, OnConditionAddPressedAsync));
                    builder.CloseComponent();
                }
            }));
            content.CloseComponent();
        }

        private Task RaiseChangedAsync()
            => Changed.InvokeAsync(Rule);
        private Task OnRemovePressedAsync()
            => RemovePressed.InvokeAsync(Rule);
        /// <summary>
        /// The removed condition is taken out of the rule's own collection, and the change is then
        /// reported to the parent.
        /// </summary>
        private Task OnConditionRemovePressedAsync(IRequestMatchConditionInfo condition)
        {
            Rule.Conditions.Remove(condition);
            return RaiseChangedAsync();
        }
        /// <summary>
        /// A newly created condition is appended to `Rule.Conditions`, and the rule is then
        /// reported to the parent; the next render shows it as a condition box.
        /// </summary>
        private Task OnConditionAddPressedAsync(IRequestMatchConditionInfo condition)
        {
            Rule.Conditions.Add(condition);
            return RaiseChangedAsync();
        }
    }
}
