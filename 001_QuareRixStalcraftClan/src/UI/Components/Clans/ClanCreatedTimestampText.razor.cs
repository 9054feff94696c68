/*
 * Renders a line with a bold "Created" label followed by an InlineTimestamp that shows Timestamp
 * in Format, with highlighting turned off and an optional tooltip in TooltipFormat.
 * OnParametersSet copies Typo and Timestamp into fields and sets the dirty flag when either
 * differs from the stored copy. ShouldRender returns that flag and clears it, so only a change in
 * one of those two values leads to a re-render.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans;

public class ClanCreatedTimestampText : ComponentBase
{
	private Typo _typo;
	/// <summary>
	/// This copy is compared with the Timestamp parameter using DateTime equality, which checks
	/// ticks only. Two values that differ only in Kind therefore count as equal and trigger no
	/// render.
	/// </summary>
	private DateTime _timestamp;
	private bool _dirty;

	[Parameter] public Typo Typo { get; init; } = Typo.body2;
	[Parameter, EditorRequired] public DateTime Timestamp { get; init; }
	[Parameter] public bool EnableTooltip { get; init; } = true;
	[Parameter] public TimestampFormat Format { get; init; } = TimestampFormat.LongDate;
	[Parameter] public TimestampFormat TooltipFormat { get; init; } = TimestampFormat.LongDateTime;

	[Inject] private IUserContext UserContext { get; set; }
	[Inject] private IRenderLocation RenderLocation { get; set; }
	[Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
	[Inject] private ITypedAuthorizationService AuthService { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudText>(0);
		builder.AddComponentParameter(1, "Typo", _typo);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)((content) =>
		{
			content.AddMarkupContent(3, "<b>Created </b> ");
			content.OpenComponent<InlineTimestamp>(4);
			content.AddComponentParameter(5, "Timestamp", _timestamp);
			content.AddComponentParameter(6, "Format", this.Format);
			content.AddComponentParameter(7, "DisableHighlight", true);
			content.AddComponentParameter(8, "EnableTooltip", this.EnableTooltip);
			content.AddComponentParameter(9, "TooltipFormat", this.TooltipFormat);
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	protected override void OnParametersSet()
	{
		base.OnParametersSet();

		if (_typo != this.Typo)
		{
			_typo = this.Typo;
			this.MarkDirty();
		}
		if (_timestamp != this.Timestamp)
		{
			_timestamp = this.Timestamp;
			this.MarkDirty();
		}
	}

	protected override bool ShouldRender()
	{
		bool render = _dirty;
		// Clearing the flag here means one parameter change yields at most one re-render.
		_dirty = false;
		return render;
	}

	private void MarkDirty() => _dirty = true;
}
