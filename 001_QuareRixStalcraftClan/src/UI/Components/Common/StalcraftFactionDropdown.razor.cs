/*
 * Two-way binds a StalcraftFaction flags value to a dropdown that can select one faction or
 * several. On each parameter update the bound Value is split into the list of selected values. A
 * multi-selection is folded back into one combined value, stored locally and then raised through
 * ValueChanged. The shown text becomes AllSelectedText when the number of selected entries equals
 * the option count of the enabled faction groups.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public partial class StalcraftFactionDropdown : ComponentBase
    {
        [Parameter]
        public string Label { get; init; } = "Faction";
        [Parameter]
        public Variant Variant { get; init; } = Variant.Outlined;
        [Parameter]
        public string Placeholder { get; init; } = "-";
        [Parameter]
        public string AllSelectedText { get; init; } = "All";
        [Parameter]
        public Margin Margin { get; init; } = Margin.Dense;
        [Parameter]
        public bool MultiSelect { get; init; } = false;
        [Parameter]
        public string MultiSelectSeparator { get; init; } = ", ";
        [Parameter]
        public bool SelectAll { get; init; } = false;
        [Parameter]
        public bool Clearable { get; init; } = false;
        [Parameter]
        public bool Disabled { get; init; } = false;
        [Parameter]
        public bool EnableSubFactions { get; init; } = true;
        [Parameter]
        public bool EnableBaseFactions { get; init; } = true;
        [Parameter]
        public string Class { get; init; } = null;

        [Parameter]
        public StalcraftFaction Value { get; set; }
        [Parameter]
        public EventCallback<StalcraftFaction> ValueChanged { get; set; }

        private IEnumerable<StalcraftFaction> _selectedValues = null;

        protected override void OnParametersSet()
        {
            // Recomputed on every parameter update, so a Value pushed by the parent replaces the
            // selection kept from earlier user picks.
            _selectedValues = Value.GetSetFlagsValues();
            base.OnParametersSet();
        }

        private Task OnValueChangedAsync(StalcraftFaction value)
        {
            // Stored locally before the callback, so this component keeps the new value even when
            // no parent handler is bound.
            Value = value;
            return ValueChanged.InvokeAsync(value);
        }

        private Task OnValuesChangedAsync(IEnumerable<StalcraftFaction> values)
        {
            // BuildEnumFlags returns a nullable value; the null case falls back to
            // default(StalcraftFaction).
            StalcraftFaction? value = StalcraftFactionExtensions.BuildEnumFlags(values);
            // Keeps the list exactly as the user picked it until the next parameter update
            // rebuilds it from Value.
            _selectedValues = values;
            return OnValueChangedAsync(value ?? default);
        }

        private string GetText(List<string> values)
        {
            int logicalCount = 0;
            // Counts the options each enabled group offers, using the flags set in SubFactions and
            // BaseFactions, so that a full selection can be shown as AllSelectedText.
            if (EnableSubFactions)
                logicalCount += StalcraftFaction.SubFactions.GetSetFlagsCount();
            if (EnableBaseFactions)
                logicalCount += StalcraftFaction.BaseFactions.GetSetFlagsCount();

            // The non-zero check matters when both groups are disabled: logicalCount is 0, and an
            // empty selection would otherwise count as all selected and show "All".
            if (logicalCount != 0 && values.Count == logicalCount)
                return AllSelectedText;
            // For example, two selected names with the default separator come out as "A, B".
            return string.Join(MultiSelectSeparator, values);
        }
    }
}
