/*
 * Wraps a MudSelect over CharacterBanType for picking a restriction type, offering three choices
 * and supporting two-way binding through Value and ValueChanged. The label, variant, margin,
 * class, disabled and validation parameters are passed to the select as given, with defaults for
 * label, variant and margin. Helper text under the select describes the currently held Value. A
 * selection first updates the local Value and then notifies the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Characters.Settings
{
    public class CharacterBansDropdown : ComponentBase
    {
        [Parameter]
        public string Label { get; init; } = "Restriction Type";
        [Parameter]
        public bool Disabled { get; init; }
        [Parameter]
        public string Class { get; init; }
        [Parameter]
        public Variant Variant { get; init; } = Variant.Outlined;
        [Parameter]
        public Margin Margin { get; init; } = Margin.Dense;
        [Parameter]
        public object Validation { get; init; }

        /// <summary>
        /// Has a public setter because OnValueChanged writes to it; the parent's bound value still
        /// overwrites it on each parameter set.
        /// </summary>
        [Parameter]
        public CharacterBanType Value { get; set; }
        [Parameter]
        public EventCallback<CharacterBanType> ValueChanged { get; init; }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<CharacterBanType>>(0);
            builder.AddAttribute(1, "Label", Label);
            builder.AddAttribute(2, "Variant", Variant);
            builder.AddAttribute(3, "Margin", Margin);
            builder.AddAttribute(4, "Class", Class);
            builder.AddAttribute(5, "Disabled", Disabled);
            // Formats the selected value with the same display name the items show, so the closed
            // select and the list read alike.
            builder.AddAttribute(6, "ToStringFunc", new Func<CharacterBanType, string>(type => type.GetDisplayName()));
            builder.AddAttribute(7, "Value", Value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<CharacterBanType>(this, OnValueChanged));
            builder.AddAttribute(9, "Validation", Validation);
            // Computed from Value on every render, so it follows the selection once OnValueChanged
            // has updated Value.
            builder.AddAttribute(10, "HelperText", Value.GetDescriptionText());
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(items =>
            {
                // Only these three types are offered, and each item's text is the type's display
                // name.
                items.OpenComponent<MudSelectItem<CharacterBanType>>(12);
                items.AddAttribute(13, "Value", CharacterBanType.Views);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddContent(15, CharacterBanType.Views.GetDisplayName());
                }));
                items.CloseComponent();
                items.AddMarkupContent(16, "\n    ");

                items.OpenComponent<MudSelectItem<CharacterBanType>>(17);
                items.AddAttribute(18, "Value", CharacterBanType.Leaderboard);
                items.AddAttribute(19, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddContent(20, CharacterBanType.Leaderboard.GetDisplayName());
                }));
                items.CloseComponent();
                items.AddMarkupContent(21, "\n    ");

                items.OpenComponent<MudSelectItem<CharacterBanType>>(22);
                items.AddAttribute(23, "Value", CharacterBanType.DisplayingDescription);
                items.AddAttribute(24, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddContent(25, CharacterBanType.DisplayingDescription.GetDisplayName());
                }));
                items.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Value is assigned before ValueChanged is invoked. The callback was created with this
        /// component as receiver, so this component re-renders after the handler, and that render
        /// shows the new helper text even if the parent does not bind the value back.
        /// </summary>
        private Task OnValueChanged(CharacterBanType value)
        {
            Value = value;
            return ValueChanged.InvokeAsync(Value);
        }
    }
}
