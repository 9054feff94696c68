/*
 * Alert showing a clan's recruitment state, with a severity picked from that state. It re-renders
 * only when a parameter has actually changed since the last update.
 */
namespace QuareRix.StalcraftClan.UI.Components.Clans;

using Microsoft.AspNetCore.Components;
using MudBlazor;
using MudBlazor.Utilities;
using QuareRix.StalcraftClan.UI.Clans;
using QuareRix.StalcraftClan.Clans;

public partial class ClanRecruitmentStateAlert : ComponentBase
{
	[Parameter, EditorRequired]
	public ClanRecruitment RecruitmentState { get; init; } = ClanRecruitment.Unknown;

	[Parameter]
	public bool ShowUnknownRecruitment { get; init; }

	[Parameter]
	public string Class { get; init; }

	/// <summary>
	/// These are copies of the last seen parameters. OnParametersSet compares them with the
	/// incoming values to decide whether a change happened.
	/// </summary>
	private ClanRecruitment _state;
	private bool _showUnknown;
	private string _class;
	private bool _dirty;

	private string BuiltClass =>
		new CssBuilder("clan-info clan-recruitment-state")
			.AddClass(Class)
			.Build();

	protected override void OnParametersSet()
	{
		base.OnParametersSet();
		if (_state != RecruitmentState)
		{
			_state = RecruitmentState;
			MarkDirty();
		}
		if (_showUnknown != ShowUnknownRecruitment)
		{
			_showUnknown = ShowUnknownRecruitment;
			MarkDirty();
		}
		if (_class != Class)
		{
			_class = Class;
			MarkDirty();
		}
	}

	/// <summary>
	/// A pending change allows exactly one render and then the flag is cleared. Unchanged parameter
	/// sets skip rendering entirely.
	/// </summary>
	protected override bool ShouldRender()
	{
		bool needsRendering = _dirty;
		_dirty = false;
		return needsRendering;
	}

	private void MarkDirty() => _dirty = true;

	/// <summary>
	/// Any other value, including Unknown or combined flags, falls back to Normal.
	/// </summary>
	private Severity GetRecruitmentSeverity() => _state switch
	{
		ClanRecruitment.InviteOnly => Severity.Info,
		ClanRecruitment.Closed => Severity.Error,
		ClanRecruitment.Active => Severity.Success,
		_ => Severity.Normal
	};
}
