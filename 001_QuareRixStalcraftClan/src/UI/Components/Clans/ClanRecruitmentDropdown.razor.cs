/*
 * Code-behind for a recruitment picker bound to a flags-style ClanRecruitment value. It works in
 * single-select mode through OnValueChangedAsync, or in multi-select mode, where the selected
 * flags are kept as a list and recombined into one value.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.UI.Clans;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public partial class ClanRecruitmentDropdown : ComponentBase
{
	[Parameter]
	public string Label { get; init; } = "Recruitment";

	[Parameter]
	public Variant Variant { get; init; }  = Variant.Outlined;

	[Parameter]
	public string Placeholder { get; init; } = "-";

	[Parameter]
	public bool MultiSelect { get; init; }

	[Parameter]
	public bool SelectAll { get; init; }

	[Parameter]
	public string AllSelectedText { get; init; } = "All";

	[Parameter]
	public bool Clearable { get; init; }

	[Parameter]
	public Margin Margin { get; init; }  = Margin.Dense;

	[Parameter]
	public bool Disabled { get; init; }

	[Parameter]
	public string Class { get; init; }

	[Parameter]
	public ClanRecruitment Value { get; set; }

	[Parameter]
	public EventCallback<ClanRecruitment> ValueChanged { get; init; }

	/// <summary>
	/// This is the number of flags in Any. GetText compares it with the selected count to decide
	/// when to show AllSelectedText.
	/// </summary>
	private static readonly int _allCount = ClanRecruitment.Any.GetSetFlagsCount();
	private IEnumerable<ClanRecruitment> _selectedValues;

	protected override void OnParametersSet()
	{
		// The list is rebuilt from Value's flags on every parameter update, so the multi-select
		// view follows the parent's current value.
		_selectedValues = Value.GetSetFlagsValues();
		base.OnParametersSet();
	}

	private Task OnValueChangedAsync(ClanRecruitment value)
	{
		Value = value;
		return ValueChanged.InvokeAsync(value);
	}

	private Task OnValuesChangedAsync(IEnumerable<ClanRecruitment> values)
	{
		// When BuildEnumFlags yields null, the enum's default value is sent on instead.
		ClanRecruitment res = values.BuildEnumFlags().GetValueOrDefault();
		_selectedValues = values;
		return OnValueChangedAsync(res);
	}

	private string GetText(List<string> values)
	{
		// Matching counts mean every flag of Any is selected. For example, if Any holds three
		// flags and three names are selected, the text is "All".
		if (values.Count == _allCount)
			return AllSelectedText;
		return string.Join(", ", values);
	}
}
