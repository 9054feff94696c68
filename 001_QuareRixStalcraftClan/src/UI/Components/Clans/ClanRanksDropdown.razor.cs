/*
 * Code-behind for a clan-rank picker that supports two-way binding of one StalcraftClanRank
 * through Value and ValueChanged. It also builds helper text: either the caller's HelperText, or a
 * list of every rank at or above the current selection.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public partial class ClanRanksDropdown : ComponentBase
{
	[Parameter]
	public string Label { get; init; } = "Clan Rank";

	[Parameter]
	public Variant Variant { get; init; }  = Variant.Outlined;

	[Parameter]
	public Margin Margin { get; init; }  = Margin.Dense;

	[Parameter]
	public bool Disabled { get; init; }

	[Parameter]
	public string Class { get; init; }

	[Parameter]
	public object Validation { get; init; }
	[Parameter]
	public string HelperText { get; init; }
	[Parameter]
	public bool RanksAboveAsHelperText { get; init; }

	[Parameter]
	public StalcraftClanRank Value { get; set; }
	[Parameter]
	public EventCallback<StalcraftClanRank> ValueChanged { get; init; }

	private Task OnValueChanged(StalcraftClanRank value)
	{
		// Value is stored before the callback runs, so GetHelperText reads the new selection even
		// before the parent binds it back.
		Value = value;
		return ValueChanged.InvokeAsync(Value);
	}

	private string GetHelperText()
	{
		// Each call puts the new rank in front of the existing text. The checks run from Colonel
		// down to Recruit, so the final list reads lowest rank first.
		static string Prepend(string text, string value) => $"{value}, {text}";

		// A non-blank HelperText always wins over the generated rank list.
		if (!string.IsNullOrWhiteSpace(HelperText))
			return HelperText;
		if (RanksAboveAsHelperText)
		{
			// Leader is always included; each lower rank joins only when it is at or above the
			// selected Value. Selecting Sergeant gives "Sergeant, Officer, Colonel, Leader".
			string result = StalcraftClanRank.Leader.GetDisplayName();
			if (StalcraftClanRank.Colonel.IsAtLeast(Value))
				result = Prepend(text: result, value: StalcraftClanRank.Colonel.GetDisplayName());
			if (StalcraftClanRank.Officer.IsAtLeast(Value))
				result = Prepend(text: result, value: StalcraftClanRank.Officer.GetDisplayName());
			if (StalcraftClanRank.Sergeant.IsAtLeast(Value))
				result = Prepend(text: result, value: StalcraftClanRank.Sergeant.GetDisplayName());
			if (StalcraftClanRank.Soldier.IsAtLeast(Value))
				result = Prepend(text: result, value: StalcraftClanRank.Soldier.GetDisplayName());
			if (StalcraftClanRank.Commoner.IsAtLeast(Value))
				result = Prepend(text: result, value: StalcraftClanRank.Commoner.GetDisplayName());
			if (StalcraftClanRank.Recruit.IsAtLeast(Value))
				result = Prepend(text: result, value: StalcraftClanRank.Recruit.GetDisplayName());
			return $"Selected Ranks: {result}";
		}
		// With no HelperText and RanksAboveAsHelperText off, null is returned and no helper text
		// is produced.
		return null;
	}
}
