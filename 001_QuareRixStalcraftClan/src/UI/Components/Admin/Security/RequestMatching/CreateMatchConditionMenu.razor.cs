/*
 * Renders a MudBlazor dropdown menu by hand in BuildRenderTree, offering four kinds of request
 * match condition. Each item's click handler builds a default condition info and passes it to the
 * parent through the Created callback. The component keeps no state of its own. The Disabled
 * parameter is applied both to the menu and to every item.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.Security.RequestMatching;
using QuareRix.StalcraftClan.Security.RequestMatching.Conditions;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Admin.Security.RequestMatching;

public class CreateMatchConditionMenu : ComponentBase
{
	/// <summary>
	/// Raw SVG path markup passed to the menu as its StartIcon.
	/// </summary>
	private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

	[Parameter]
	public bool Disabled { get; init; }
	[Parameter]
	public EventCallback<IRequestMatchConditionInfo> Created { get; init; }

	/// <summary>
	/// The sequence numbers 0 to 8 are literal constants so Blazor's diff can pair frames across
	/// renders; computing them at runtime would defeat that matching.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudMenu>(0);
		builder.AddAttribute(1, "Color", Color.Default);
		builder.AddAttribute(2, "Variant", Variant.Filled);
		builder.AddAttribute(3, "PositionAtCursor", true);
		builder.AddAttribute(4, "Disabled", this.Disabled);
		builder.AddAttribute(5, "StartIcon", AddIcon);
		builder.AddAttribute(6, "FullWidth", false);
		builder.AddAttribute(7, "Class", "w-100");
		// The fragment gets its own builder (menu), so the items are written inside the menu's
		// content rather than beside the menu.
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(menu =>
		{
			this.BuildMenuItem(menu, this.OnCreatePathMatchConditionClickedAsync, "Path Match");
			this.BuildMenuItem(menu, this.OnCreateQueryMatchConditionClickedAsync, "Query Match");
			this.BuildMenuItem(menu, this.OnCreateUserAgentMatchConditionClickedAsync, "User Agent Match");
			this.BuildMenuItem(menu, this.OnCreateIPAddressMatchConditionClickedAsync, "IP Address Match");
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// This is called once per item with the menu's content builder, so all four items reuse the
	/// same sequence numbers from this one code location.
	/// </summary>
	private void BuildMenuItem(RenderTreeBuilder builder, Func<Task> onClick, string text)
	{
		builder.OpenComponent<MudMenuItem>(0);
		builder.AddAttribute(1, "Disabled", this.Disabled);
		// Creating the callback with this as receiver makes the component re-render after the
		// handler's task completes. The MouseEventArgs is discarded because onClick takes no
		// arguments.
		builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
		builder.CloseComponent();
	}

	/// <summary>
	/// Each item only raises Created with a fresh default condition; the parent decides whether to
	/// add it. Text conditions start with a null value and match type Contains.
	/// </summary>
	private Task OnCreatePathMatchConditionClickedAsync() =>
		this.Created.InvokeAsync(new PathRequestMatchConditionInfo(null, StringRequestMatchType.Contains));

    private Task OnCreateQueryMatchConditionClickedAsync() =>
		this.Created.InvokeAsync(new QueryRequestMatchConditionInfo(null, StringRequestMatchType.Contains));

    private Task OnCreateUserAgentMatchConditionClickedAsync() =>
		this.Created.InvokeAsync(new UserAgentRequestMatchConditionInfo(null, StringRequestMatchType.Contains));

    /// <summary>
    /// New IP conditions start with a null address and are not negated.
    /// </summary>
    private Task OnCreateIPAddressMatchConditionClickedAsync() =>
		this.Created.InvokeAsync(new IPAddressRequestMatchConditionInfo(null, negate: false));
}
