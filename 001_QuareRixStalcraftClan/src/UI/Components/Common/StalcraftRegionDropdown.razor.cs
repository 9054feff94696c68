/*
 * Binds a flags-enum region value to a dropdown that can pick one region or several. The incoming
 * Value is split into its individual flags for the selection list, and picked items are merged
 * back into one flags value, which is stored and sent through ValueChanged. The selection text
 * collapses to AllSelectedText when every flag of All is chosen.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace QuareRix.StalcraftClan.UI.Components.Common
{
    public partial class StalcraftRegionDropdown
    {
        /// <summary>
        /// Computed once for the type; GetText compares the number of selected labels against this
        /// count.
        /// </summary>
        private static readonly int _allCount = StalcraftRegion.All.GetSetFlagsCount();
        private IEnumerable<StalcraftRegion> _selectedValues;

        [Parameter]
        public bool MultiSelect { get; init; }
        [Parameter]
        public bool SelectAll { get; init; }
        [Parameter]
        public bool Clearable { get; init; }
        [Parameter]
        public bool Disabled { get; init; }
        [Parameter]
        public string Label { get; init; } = "Region";
        [Parameter]
        public Variant Variant { get; init; } = Variant.Outlined;
        [Parameter]
        public string Placeholder { get; init; } = "-";
        [Parameter]
        public string AllSelectedText { get; init; } = "All";
        [Parameter]
        public string Class { get; init; }
        [Parameter]
        public Margin Margin { get; init; } = Margin.Dense;
        [Parameter]
        public string MultiSelectSeparator { get; init; } = ", ";

        [Parameter]
        public bool Required { get; init; }
        [Parameter]
        public StalcraftRegion Value { get; set; }
        [Parameter]
        public EventCallback<StalcraftRegion> ValueChanged { get; init; }

        protected override void OnParametersSet()
        {
            // Re-split on every parameter update so the selection list follows a Value changed by
            // the parent.
            _selectedValues = Value.GetSetFlagsValues();
            base.OnParametersSet();
        }

        private Task OnValueChangedAsync(StalcraftRegion value)
        {
            this.Value = value;
            return this.ValueChanged.InvokeAsync(value);
        }

        private Task OnValuesChangedAsync(IEnumerable<StalcraftRegion> values)
        {
            _selectedValues = values;
            // The chosen flags are merged into one value; when the merge yields nothing, the
            // enum's default value is sent instead.
            return OnValueChangedAsync(values.BuildEnumFlags().GetValueOrDefault());
        }

        private string GetText(List<string> values)
        {
            // Equality with the flag count of All shows the short text instead of a list of every
            // region name.
            if (values.Count == _allCount)
                return AllSelectedText;
            return String.Join(MultiSelectSeparator, values);
        }
    }
}
