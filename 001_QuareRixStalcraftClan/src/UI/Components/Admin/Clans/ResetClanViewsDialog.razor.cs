/*
 * Renders a MudBlazor confirmation dialog that asks whether to reset a clan's view count and
 * last-view timestamp, and shows their current values. The caller builds the inputs with
 * BuildParameters and opens the dialog through MudBlazor's dialog service. The dialog host then
 * supplies the Instance cascade. The component performs no reset itself: it only closes with an
 * Ok(true) result or a cancellation, and the caller acts on that result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.InfoFields;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Clans
{
	public class ResetClanViewsDialog : ComponentBase
	{
		/// <summary>
		/// Inline SVG markup, which MudIcon renders directly as the icon shown beside the dialog
		/// title.
		/// </summary>
		private const string ResetViewsIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><polygon points=\"15,2 11.5,2 10.5,1 5.5,1 4.5,2 1,2 1,4 15,4\"/><path d=\"M16,9c-0.7,0-1.37,0.1-2,0.29V5H2v12c0,1.1,0.9,2,2,2h5.68c1.12,2.36,3.53,4,6.32,4c3.87,0,7-3.13,7-7 C23,12.13,19.87,9,16,9z M16,21c-2.76,0-5-2.24-5-5s2.24-5,5-5s5,2.24,5,5S18.76,21,16,21z\"/><polygon points=\"16.5,12 15,12 15,17 18.6,19.1 19.4,17.9 16.5,16.2\"/></g></g>";

		[Inject] private IUserContext UserContext { get; set; }
		[Inject] private IRenderLocation RenderLocation { get; set; }
		[Inject] private ICdnUrlResolver CdnUrlResolver { get; set; }
		[Inject] private ITypedAuthorizationService AuthService { get; set; }

		/// <summary>
		/// Cascaded by the MudBlazor dialog host only when the component is opened as a dialog;
		/// Confirm and Cancel need it.
		/// </summary>
		[CascadingParameter] private MudDialogInstance Instance { get; set; }

		[Parameter, EditorRequired] public StalcraftRegion Region { get; set; }
		[Parameter, EditorRequired] public string Name { get; set; }
		[Parameter, EditorRequired] public StalcraftFaction Faction { get; set; }

		/// <summary>
		/// Not marked EditorRequired, so if omitted these default to 0 and DateTime.MinValue, and
		/// those defaults are what the dialog displays.
		/// </summary>
		[Parameter] public long CurrentViews { get; set; }
		[Parameter] public DateTime LastViewTimestamp { get; set; }

		/// <summary>
		/// The dictionary keys must match the parameter property names exactly, because the dialog
		/// assigns parameters by name. A mismatched key would leave that property unset.
		/// </summary>
		public static DialogParameters BuildParameters(StalcraftRegion region, string name, StalcraftFaction faction, 
			long currentViews, DateTime lastViewTimestamp)
			=> new DialogParameters()
			{
				["Region"] = region,
				["Name"] = name,
				["Faction"] = faction,
				["CurrentViews"] = currentViews,
				["LastViewTimestamp"] = lastViewTimestamp,
			};

		/// <summary>
		/// A caller awaiting the dialog result sees a non-cancelled result carrying true for
		/// Confirm, and a cancelled result for Cancel.
		/// </summary>
		private void Confirm() => Instance.Close(DialogResult.Ok(true));
		private void Cancel() => Instance.Cancel();

		/// <summary>
		/// The render tree is built by hand. Each sequence number is a fixed constant for its
		/// position in the code, so Blazor's diffing can match nodes between renders. Reusing or
		/// computing these numbers would break that matching.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudDialog>(0);
			builder.AddAttribute(1, "TitleContent", (RenderFragment)(title =>
			{
				title.OpenComponent<MudText>(2);
				title.AddComponentParameter(3, "Typo", Typo.h5);
				title.AddAttribute(4, "ChildContent", (RenderFragment)(text =>
				{
					text.OpenComponent<MudIcon>(5);
					text.AddComponentParameter(6, "Icon", ResetViewsIcon);
					text.AddComponentParameter(7, "Class", "mr-3 mb-n1");
					text.CloseComponent();
					text.AddMarkupContent(8, "\n            Reset Clan's views?\n        ");
				}));
				title.CloseComponent();
			}));
			builder.AddAttribute(9, "DialogContent", (RenderFragment)(content =>
			{
				content.OpenComponent<MudText>(10);
				content.AddComponentParameter(11, "Typo", Typo.body1);
				content.AddAttribute(12, "ChildContent", (RenderFragment)(text =>
				{
					text.AddMarkupContent(13, "\n            Are you sure you want to reset view counts and timestamps for ");
					text.OpenElement(14, "b");
					// The question reads as the region's display name in bold, then " clan", then
					// a small inline faction logo, then the clan name in bold.
					text.AddContent(15, Region.GetDisplayName());
					text.CloseElement();
					text.AddMarkupContent(16, " clan\n            ");
					text.OpenComponent<StalcraftFactionLogo>(17);
					text.AddComponentParameter(18, "Faction", Faction);
					text.AddComponentParameter(19, "Size", 14);
					text.AddComponentParameter(20, "Class", "d-inline");
					text.CloseComponent();
					text.AddMarkupContent(21, "\n            ");
					text.OpenElement(22, "b");
					text.AddContent(23, Name);
					text.CloseElement();
					text.AddMarkupContent(24, "? This cannot be undone.\n        ");
				}));
				content.CloseComponent();
				content.AddMarkupContent(25, "\n        ");
				content.OpenComponent<InfoFieldLine>(26);
				content.AddComponentParameter(27, "Label", "Current Views: ");
				// The raw long is written as text content, with no number formatting applied.
				content.AddAttribute(28, "ChildContent", (RenderFragment)(line => line.AddContent(29, CurrentViews)));
				content.CloseComponent();
				content.AddMarkupContent(30, "\n        ");
				content.OpenComponent<InfoFieldLine>(31);
				content.AddComponentParameter(32, "Label", "Last View: ");
				content.AddAttribute(33, "ChildContent", (RenderFragment)(line =>
				{
					// The value is shown relative to now at medium precision, for example "3 hours
					// ago", and a tooltip gives the full date and time.
					line.OpenComponent<InlineTimestamp>(34);
					line.AddComponentParameter(35, "Timestamp", LastViewTimestamp);
					line.AddComponentParameter(36, "Format", TimestampFormat.RelativeMediumPrecision);
					line.AddComponentParameter(37, "DisableHighlight", true);
					line.AddComponentParameter(38, "DisablePadding", true);
					line.AddComponentParameter(39, "EnableTooltip", true);
					line.AddComponentParameter(40, "TooltipFormat", TimestampFormat.FullDateTime);
					line.CloseComponent();
				}));
				content.CloseComponent();
			}));
			builder.AddAttribute(41, "DialogActions", (RenderFragment)(actions =>
			{
				// Cancel is the low-emphasis text button. The destructive Reset! action uses the
				// filled error colour, which makes it visually distinct.
				actions.OpenComponent<MudButton>(42);
				actions.AddComponentParameter(43, "Color", Color.Primary);
				actions.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
				actions.AddComponentParameter(45, "Variant", Variant.Text);
				actions.AddAttribute(46, "ChildContent", (RenderFragment)(text => text.AddContent(47, "Cancel")));
				actions.CloseComponent();
				actions.AddMarkupContent(48, "\n        ");
				actions.OpenComponent<MudButton>(49);
				actions.AddComponentParameter(50, "Color", Color.Error);
				actions.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
				actions.AddComponentParameter(52, "Variant", Variant.Filled);
				actions.AddAttribute(53, "ChildContent", (RenderFragment)(text => text.AddContent(54, "Reset!")));
				actions.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
