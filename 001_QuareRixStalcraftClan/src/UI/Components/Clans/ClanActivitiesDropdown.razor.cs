/*
 * Wraps a MudSelect of clan activities so that a parent binds a single ClanActivity value while
 * the select works with a sequence of items. OnParametersSet turns Value into _selectedValues
 * through GetSetFlagsValues. When the user changes the selection, OnValuesChangedAsync folds the
 * items back with BuildEnumFlags, stores the result in Value and raises ValueChanged. Both paths
 * run ValidateInternal before the next render, so _internalErrorText, HasError and the helper text
 * follow the current selection and parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public class ClanActivitiesDropdown : ComponentBase
{
	private IEnumerable<ClanActivity> _selectedValues;
	private string _internalErrorText;
	/// <summary>
	/// GetText compares this count with the number of selected item texts to decide when
	/// AllSelectedText replaces the joined list.
	/// </summary>
	private static readonly int _allCount = ClanActivity.All.GetSetFlagsCount();
	/// <summary>
	/// Items are rendered from this array in this order, so it fixes both which activities can be
	/// picked and how they are listed.
	/// </summary>
	private static readonly ClanActivity[] _activities = new[]
	{
		ClanActivity.ClanWars,
		ClanActivity.OpenWorldPvP,
		ClanActivity.Backwater,
		ClanActivity.SessionBattles,
		ClanActivity.Farming,
		ClanActivity.ArtifactHunting,
		ClanActivity.Camping,
		ClanActivity.CommunityCompetitions,
		ClanActivity.NewPlayerHelp
	};

	[Parameter] public string Label { get; init; } = "Activities";

	[Parameter] public Variant Variant { get; init; } = Variant.Outlined;
	[Parameter] public bool MultiSelect { get; init; } = false;
	[Parameter] public bool SelectAll { get; init; } = false;
	[Parameter] public string Placeholder { get; init; } = "-";
	[Parameter] public bool Clearable { get; init; } = false;
	[Parameter] public bool Disabled { get; init; } = false;
	[Parameter] public string AllSelectedText { get; init; } = "All";
	[Parameter] public string Class { get; init; }
	[Parameter] public Margin Margin { get; init; } = Margin.Dense;

	[Parameter] public bool Required { get; init; } = false;
	[Parameter] public object Validation { get; init; }
	[Parameter] public bool Error { get; init; }
	[Parameter] public string ErrorText { get; init; }
	/// <summary>
	/// Upper bound on the number of selected items. With the default int.MaxValue, ValidateInternal
	/// never reports a count error and GetHelperText uses the text without a limit.
	/// </summary>
	[Parameter] public int MaxCount { get; init; } = int.MaxValue;

	[Parameter] public bool ShowEditHelperText { get; init; } = false;

	/// <summary>
	/// Has a setter because OnValuesChangedAsync writes the folded selection back here before it
	/// notifies the parent.
	/// </summary>
	[Parameter] public ClanActivity Value { get; set; } = default;
	[Parameter] public EventCallback<ClanActivity> ValueChanged { get; init; }

	[Inject] private IUserContext UserContext { get; set; }
	[Inject] private IRenderLocation RenderLocation { get; set; }
	[Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
	[Inject] private ITypedAuthorizationService AuthService { get; set; }
	/// <summary>
	/// True when the parent forces Error or when ValidateInternal has produced a message.
	/// </summary>
	private bool HasError => Error || !string.IsNullOrEmpty(_internalErrorText);

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudSelect<ClanActivity>>(0);
		builder.AddComponentParameter(1, "Label", this.Label);
		builder.AddComponentParameter(2, "Placeholder", this.Placeholder);
		builder.AddComponentParameter(3, "Variant", this.Variant);
		builder.AddComponentParameter(4, "Margin", this.Margin);
		builder.AddComponentParameter(5, "Class", this.Class);
		builder.AddComponentParameter(6, "Disabled", this.Disabled);
		builder.AddComponentParameter(7, "MultiSelection", this.MultiSelect);
		builder.AddComponentParameter(8, "SelectAll", this.SelectAll);
		builder.AddComponentParameter(9, "Clearable", this.Clearable);
		builder.AddComponentParameter(10, "ToStringFunc", new Func<ClanActivity, string>(activity => activity.GetDisplayName()));
		// Null-coalesced so that MudSelect always receives a sequence.
		builder.AddComponentParameter(11, "SelectedValues", _selectedValues ?? Enumerable.Empty<ClanActivity>());
		builder.AddComponentParameter(12, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<ClanActivity>>(this, OnValuesChangedAsync));
		builder.AddComponentParameter(13, "Required", this.Required);
		builder.AddComponentParameter(14, "Validation", this.Validation);
		builder.AddComponentParameter(15, "Error", this.HasError);
		// Passes the computed message rather than the raw ErrorText parameter, so a
		// whitespace-only ErrorText is dropped and the MaxCount message can appear.
		builder.AddComponentParameter(16, "ErrorText", _internalErrorText);
		builder.AddComponentParameter(17, "MultiSelectionTextFunc", new Func<List<string>, string>(GetText));
		builder.AddComponentParameter(18, "HelperText", this.GetHelperText());
		builder.AddAttribute(19, "ChildContent", (RenderFragment)((items) =>
		{
			foreach (ClanActivity activity in _activities)
			{
				items.OpenComponent<MudSelectItem<ClanActivity>>(20);
				items.AddComponentParameter(21, "Value", activity);
				items.AddAttribute(22, "ChildContent", (RenderFragment)((text) =>
				{
					text.AddContent(23, activity.GetDisplayName());
				}));
				items.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}

	protected override void OnParametersSet()
	{
		// Rebuilds the selection from Value on every parameter update, so the value the parent
		// supplies replaces any local selection whenever the parent re-renders this component.
		_selectedValues = Value.GetSetFlagsValues();
		this.ValidateInternal();
		base.OnParametersSet();
	}

	private Task OnValuesChangedAsync(IEnumerable<ClanActivity> values)
	{
		// BuildEnumFlags returns a nullable value, and GetValueOrDefault turns null into
		// default(ClanActivity), the zero value.
		ClanActivity? enumFlags = values.BuildEnumFlags();
		_selectedValues = values;
		Value = enumFlags.GetValueOrDefault();

		// Validation runs before the callback, so the error state already matches the new
		// selection when the parent re-renders.
		this.ValidateInternal();

		return this.ValueChanged.InvokeAsync(this.Value);
	}

	private string GetText(List<string> values)
	{
		// Matching is by count only. When the number of selected texts equals _allCount,
		// AllSelectedText (by default "All") is shown. Fewer items give a joined list such as "A,
		// B".
		if (values.Count == _allCount)
			return AllSelectedText;
		return string.Join(", ", values);
	}

	private void ValidateInternal()
	{
		// An explicit ErrorText from the parent takes priority and skips the MaxCount check.
		if (!string.IsNullOrWhiteSpace(this.ErrorText))
		{
			_internalErrorText = this.ErrorText.Trim();
			return;
		}
		// Example: MaxCount 3 with four selected items gives "Maximum 3 activities are allowed.",
		// while three or fewer clear the message.
		if (_selectedValues is not null && _selectedValues.Count() > this.MaxCount)
		{
			_internalErrorText = $"Maximum {this.MaxCount} activities are allowed.";
			return;
		}
		_internalErrorText = null;
	}

	private string GetHelperText()
	{
		// Returns null when ShowEditHelperText is off. The limit is named only when MaxCount is
		// below _allCount, because a larger limit can never be reached.
		if (!this.ShowEditHelperText)
			return null;

		if (this.MaxCount < _allCount)
			return $"Pick up to {this.MaxCount} main activities that the clan does together.";
		return $"Pick the main activities that the clan does together.";
	}
}
