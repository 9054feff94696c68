/*
 * Renders an admin page where a button downloads all items the provider returns for the RU, EU and
 * NA regions and shows them in a table grouped by category, with a free-text search. The render
 * tree is built by hand. The button and progress bar follow the inherited Loading flag, and the
 * table appears only once _items is set. A click calls ToggleLoading(true) and starts the
 * download, whose finally block calls ToggleLoading(false) and re-renders. The table's Filter
 * delegate reads _searchText, which the toolbar's search field writes on each keystroke.
 */
using Microsoft.Extensions.Logging;
using QuareRix.StalcraftClan.Items;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.Security;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using System;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.StalcraftItems;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Prototypes;

[Layout(typeof(AdminLayout))]
[Route("/admin/prototypes/items-download")]
public class ItemsTestPage : PageBase
{
    private const string SearchIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

    [Inject]
    private ILogger<ItemsTestPage> Log { get; set; }
    [Inject]
    private IStalcraftItemProvider Provider { get; set; }
    [Inject]
    private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
    [Inject]
    private IResponseOverride ResponseOverride { get; set; }
    [Inject]
    private ICdnUrlResolver CdnUrlResolver { get; set; }
    [Inject]
    private ITypedAuthorizationService AuthService { get; set; }

    /// <summary>
    /// Groups table rows by each item's Category string, so rows with equal Category share one
    /// indented, expandable group.
    /// </summary>
    private TableGroupDefinition<StalcraftItemInfo> _groupDefinition = new TableGroupDefinition<StalcraftItemInfo>
    {
        GroupName = "Category",
        Indentation = true,
        Expandable = true,
        Selector = e => e.Category
    };

    /// <summary>
    /// Stays null until a download succeeds, which keeps the table out of the render tree. A failed
    /// download leaves the previous value in place.
    /// </summary>
    private IEnumerable<StalcraftItemInfo> _items = null;
    /// <summary>
    /// Written by the search field's ValueChanged callback and read by FilterStat. Null or
    /// whitespace means no filtering.
    /// </summary>
    private string _searchText;

    /// <summary>
    /// Sequence numbers are fixed per source position so Blazor's diffing can match frames between
    /// renders. Any added or moved call needs a number that stays unique and in increasing source
    /// order within this method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Justify", (Justify?)Justify.Center);
        builder.AddComponentParameter(2, "Spacing", 1);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudButton>(4);
            stack.AddComponentParameter(5, "FullWidth", true);
            stack.AddComponentParameter(6, "Variant", Variant.Filled);
            stack.AddComponentParameter(7, "Color", Color.Primary);
            // Keeping the button disabled while loading stops a second download from starting
            // before the first one's finally block has run.
            stack.AddComponentParameter(8, "Disabled", Loading);
            stack.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnDownloadStartClicked));
            stack.AddAttribute(10, "ChildContent", (RenderFragment)(button => button.AddContent(11, "Begin Download")));
            stack.CloseComponent();

            stack.OpenComponent<HidingProgressLinear>(12);
            stack.AddComponentParameter(13, "Indeterminate", true);
            // Hide is the inverse of Loading, so the bar shows only during a download.
            stack.AddComponentParameter(14, "Hide", !Loading);
            stack.AddComponentParameter(15, "Class", "w=100");
            stack.CloseComponent();

            stack.OpenComponent<MudDivider>(16);
            stack.AddComponentParameter(17, "DividerType", DividerType.FullWidth);
            stack.CloseComponent();

            // The table, its toolbar and the search box exist only after the first successful
            // download.
            if (_items != null)
            {
                stack.OpenComponent<MudTable<StalcraftItemInfo>>(18);
                stack.AddComponentParameter(19, "Hover", true);
                stack.AddComponentParameter(20, "FixedHeader", true);
                stack.AddComponentParameter(21, "GroupBy", _groupDefinition);
                stack.AddComponentParameter(22, "Items", _items);
                // The ValueChanged callback re-renders this page, and the table then applies this
                // delegate to each item, so rows follow the search text.
                stack.AddComponentParameter(23, "Filter", new Func<StalcraftItemInfo, bool>(FilterStat));
                stack.AddComponentParameter(24, "Breakpoint", Breakpoint.None);
                stack.AddAttribute(25, "ColGroup", (RenderFragment)(colGroup =>
                    colGroup.AddMarkupContent(26, "<col style=\"width: 82px\">\n                <col>\n                <col>")));
                stack.AddAttribute(27, "ToolBarContent", (RenderFragment)(toolBar =>
                {
                    toolBar.OpenComponent<MudText>(28);
                    toolBar.AddComponentParameter(29, "Typo", Typo.h2);
                    toolBar.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, "All Items")));
                    toolBar.CloseComponent();

                    toolBar.OpenComponent<MudSpacer>(32);
                    toolBar.CloseComponent();

                    toolBar.OpenComponent<MudTextField<string>>(33);
                    toolBar.AddComponentParameter(34, "Placeholder", "Search");
                    // Immediate makes the field report its value on each input rather than on
                    // blur, so filtering follows typing.
                    toolBar.AddComponentParameter(35, "Immediate", true);
                    toolBar.AddComponentParameter(36, "Adornment", Adornment.Start);
                    toolBar.AddComponentParameter(37, "AdornmentIcon", SearchIcon);
                    toolBar.AddComponentParameter(38, "IconSize", Size.Medium);
                    toolBar.AddComponentParameter(39, "Class", "mt-0");
                    toolBar.AddComponentParameter(40, "Value", _searchText);
                    // The callback is bound to this page, so Blazor re-renders the page after
                    // storing the new value.
                    toolBar.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchText = value));
                    toolBar.CloseComponent();
                }));
                stack.AddAttribute(42, "HeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudTh>(43);
                    header.AddAttribute(44, "ChildContent", (RenderFragment)(cell => cell.AddContent(45, "Icon")));
                    header.CloseComponent();

                    header.OpenComponent<MudTh>(46);
                    header.AddAttribute(47, "ChildContent", (RenderFragment)(cell => cell.AddContent(48, "Item")));
                    header.CloseComponent();

                    header.OpenComponent<MudTh>(49);
                    header.AddAttribute(50, "ChildContent", (RenderFragment)(cell => cell.AddContent(51, "Binding")));
                    header.CloseComponent();
                }));
                // context.Key is the value returned by _groupDefinition.Selector, that is, the
                // Category text shared by the group.
                stack.AddAttribute(52, "GroupHeaderTemplate", (RenderFragment<TableGroupData<object, StalcraftItemInfo>>)(context => groupHeader =>
                {
                    groupHeader.OpenComponent<MudTh>(53);
                    groupHeader.AddComponentParameter(54, "colspan", "4");
                    groupHeader.AddAttribute(55, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.OpenComponent<MudText>(56);
                        cell.AddComponentParameter(57, "Typo", Typo.h4);
                        cell.AddAttribute(58, "ChildContent", (RenderFragment)(text => text.AddContent(59, context.Key)));
                        cell.CloseComponent();
                    }));
                    groupHeader.CloseComponent();
                }));
                stack.AddAttribute(60, "RowTemplate", (RenderFragment<StalcraftItemInfo>)(context => row =>
                {
                    row.OpenComponent<MudTd>(61);
                    row.AddAttribute(62, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.OpenComponent<MudImage>(63);
                        cell.AddComponentParameter(64, "Style", "max-width: 82px; max-height: 100%; align-self: center;");
                        cell.AddComponentParameter(65, "Src", context.IconURL);
                        cell.CloseComponent();
                    }));
                    row.CloseComponent();

                    row.OpenComponent<MudTd>(66);
                    row.AddAttribute(67, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.OpenComponent<StalcraftItemLink>(68);
                        // Passes the already loaded item along with its ID. The link is fixed to
                        // the RU region even though the download covers three regions.
                        cell.AddComponentParameter(69, "ItemID", context.ID);
                        cell.AddComponentParameter(70, "ItemData", context);
                        cell.AddComponentParameter(71, "ShowItemIcon", false);
                        cell.AddComponentParameter(72, "Region", StalcraftRegion.RU);
                        cell.CloseComponent();
                    }));
                    row.CloseComponent();

                    row.OpenComponent<MudTh>(73);
                    row.AddAttribute(74, "ChildContent", (RenderFragment)(cell => cell.AddContent(75, context.BoundState.GetDisplayName())));
                    row.CloseComponent();
                }));
                stack.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// ToggleLoading(false) is called once, after the first render. The button and the progress bar
    /// both read Loading, so their initial state depends on this call.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender)
            ToggleLoading(false);
        base.OnAfterRender(firstRender);
    }

    /// <summary>
    /// The download task is started but not awaited, so this handler returns at once. The task
    /// updates state through InvokeAsync and calls ToggleLoading(false) in its own finally block.
    /// </summary>
    private void OnDownloadStartClicked()
    {
        ToggleLoading(true);
        DownloadItemsAsync();
    }

    private async Task DownloadItemsAsync()
    {
        try
        {
            // The three regions are combined as flags and passed in a single call.
            IEnumerable<StalcraftItemInfo> items = await Provider.GetAllAsync(StalcraftRegion.RU | StalcraftRegion.EU | StalcraftRegion.NA);
            // The sort follows the grouping: by Category, then RankColor, then English name. For
            // example, two items of the same category and rank are ordered by their English names.
            // The query is lazy, so sorting runs when the table enumerates it, and again on each
            // enumeration.
            items = items.OrderBy(i => i.Category)
                .ThenBy(i => i.RankColor)
                .ThenBy(i => i.Name.GetTranslation("en"));
            // The assignment runs through InvokeAsync on the renderer's dispatcher, because the
            // awaited provider call may resume on another thread.
            await InvokeAsync(() => _items = items);
        }
        catch (Exception ex) when (ExceptionLogging.LogError(ex, Log, "Exception when downloading items"))
        {
        }
        finally
        {
            // Runs on both success and failure, so every attempt ends with ToggleLoading(false).
            // The explicit StateHasChanged is needed because the click's own re-render happened
            // before this task finished.
            await InvokeAsync(() => ToggleLoading(false));
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Returns true for null or whitespace search text, so every row shows. Otherwise a row matches
    /// when the trimmed text occurs, ignoring case, in its English name, its Category or its
    /// Russian name. For example, "  abc " matches a name containing "ABC".
    /// </summary>
    private bool FilterStat(StalcraftItemInfo item)
    {
        string search = _searchText?.Trim();
        if (string.IsNullOrWhiteSpace(_searchText))
            return true;
        return item.Name.GetTranslation("en").Contains(search, StringComparison.OrdinalIgnoreCase)
            || item.Category.Contains(search, StringComparison.OrdinalIgnoreCase)
            || item.Name.GetTranslation("ru").Contains(search, StringComparison.OrdinalIgnoreCase);
    }
}
