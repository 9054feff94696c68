/*
 * Wraps a MudSelect for choosing a DiscordNotificationMode from KeepAll, ReplaceLast and EditLast,
 * in that order, with each option and the selected value shown through GetDisplayName. A selection
 * updates the local Value and is then forwarded through ValueChanged for two-way binding. When
 * ShowHelp is set, the helper text under the select is the current mode's description, so it
 * follows the selection on each render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities.Discord;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public class DiscordNotificationModeDropdown : ComponentBase
    {
        [Parameter]
        public bool Clearable { get; init; } = false;
        [Parameter]
        public bool Disabled { get; init; } = false;
        [Parameter]
        public string Class { get; init; } = null;

        [Parameter]
        public bool ShowHelp { get; init; } = false;

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter]
        public string Label { get; init; } = "Notification Mode";
        [Parameter]
        public Variant Variant { get; init; } = Variant.Outlined;
        [Parameter]
        public string Placeholder { get; init; } = "-";
        [Parameter]
        public Margin Margin { get; init; } = Margin.Dense;
        [Parameter]
        public DiscordNotificationMode Value { get; set; }
        [Parameter]
        public EventCallback<DiscordNotificationMode> ValueChanged { get; init; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<DiscordNotificationMode>>(0);
            builder.AddComponentParameter(1, "Label", Label);
            builder.AddComponentParameter(2, "Disabled", Disabled);
            builder.AddComponentParameter(3, "Variant", Variant);
            builder.AddComponentParameter(4, "Margin", Margin);
            builder.AddComponentParameter(5, "Class", Class);
            builder.AddComponentParameter(6, "Clearable", Clearable);
            builder.AddComponentParameter(7, "Placeholder", Placeholder);
            builder.AddComponentParameter(8, "HelperText", GetHelperText());
            builder.AddComponentParameter(9, "Value", Value);
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<DiscordNotificationMode>(this, OnValueChangedAsync));
            // Without ToStringFunc the closed select would show the enum member name. This keeps
            // it matching the item labels.
            builder.AddComponentParameter(11, "ToStringFunc", new Func<DiscordNotificationMode, string>(e => e.GetDisplayName()));
            // Each AddItem call uses four sequence numbers, from sequence to sequence+3. So the
            // items take 13–16, 18–21 and 23–26, and the whitespace markup sits at 17 and 22
            // between them without collisions.
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(items =>
            {
                AddItem(items, 13, DiscordNotificationMode.KeepAll);
                items.AddMarkupContent(17, "\n    ");
                AddItem(items, 18, DiscordNotificationMode.ReplaceLast);
                items.AddMarkupContent(22, "\n    ");
                AddItem(items, 23, DiscordNotificationMode.EditLast);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static, because it uses only its arguments. Callers must leave three free sequence
        /// numbers after the one they pass.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, DiscordNotificationMode mode)
        {
            builder.OpenComponent<MudSelectItem<DiscordNotificationMode>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", mode);
            // Here sequence+3 is used inside the nested fragment's builder. It still stays inside
            // the block reserved for this item, so the numbering remains stable across renders.
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(item => item.AddContent(sequence + 3, mode.GetDisplayName())));
            builder.CloseComponent();
        }

        private Task OnValueChangedAsync(DiscordNotificationMode value)
        {
            // Storing the selection locally keeps the dropdown and its helper text correct even
            // when the parent ignores ValueChanged.
            Value = value;
            return ValueChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Returns null when ShowHelp is false, so MudSelect shows no helper line. Otherwise it
        /// returns the description of the current Value, recomputed each render.
        /// </summary>
        private string GetHelperText()
        {
            if (!ShowHelp)
                return null;
            return Value.GetDescriptionText();
        }
    }
}
