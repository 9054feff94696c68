/*
 * Serves an admin page that lists system events one page at a time, with a dropdown to filter by
 * event type and another to pick the sort order. On each parameter set, LoadQueryParams rebuilds
 * the shared _searchFilter from the URL's type and sort values and the requested page.
 * LoadEventsAsync then fetches from the provider only when that filter differs from the last one
 * fetched, or when the page changed. Changing a dropdown does not fetch anything itself: it edits
 * _searchFilter and navigates, writing the filter into the query string through BuildQueryParams.
 * The refresh button skips navigation and refetches the current page directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.UI.Components.Admin.Auditing;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities.Navigation;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace QuareRix.StalcraftClan.UI.Pages.Admin
{
    [Layout(typeof(AdminLayout))]
    [Route("/admin/system-events")]
    public class SystemEventLogPage : PaginatedPageBase<SystemEventInfoBase>
    {
        /// <summary>
        /// Query-string keys shared by the SupplyParameterFromQuery bindings and BuildQueryParams,
        /// so the URL is read and written under the same names.
        /// </summary>
        private static class QueryParams
        {
            public const string Type = "type";
            public const string Sort = "sort";
        }

        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Type)]
        public string QueryType { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Sort)]
        public string QuerySort { get; init; }

        [Inject] private ILogger<SystemEventLogPage> Log { get; set; }
        [Inject] private ISystemEventLogProvider Provider { get; set; }

        #region inject from _Imports.razor
        [Inject] private StalcraftClan.Utilities.ClientPreferences.IClientPreferencesProvider<StalcraftClan.Utilities.ClientPreferences.RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject] private StalcraftClan.Utilities.IResponseOverride ResponseOverride { get; set; }
        [Inject] private UI.Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject] private global::QuareRix.StalcraftClan.Security.ITypedAuthorizationService AuthService { get; set; }
        #endregion

        /// <summary>
        /// Working filter, mutated in place by the dropdown handlers and by LoadQueryParams; it is
        /// both what the selects display and what is sent to Provider.
        /// </summary>
        private SystemEventSearchFilter _searchFilter = new SystemEventSearchFilter();
        /// <summary>
        /// Copy of the filter as of the last client-side fetch, compared in LoadQueryParams to skip
        /// refetching when the URL leaves the filter unchanged; it is null until that first fetch.
        /// </summary>
        private SystemEventSearchFilter _previousSearchFilter;
        /// <summary>
        /// Page size is the filter's Limit, so skip offsets and pagination controls work from the
        /// same number.
        /// </summary>
        protected override int ItemsPerPage => _searchFilter.Limit;

        /// <summary>
        /// Also true before any result set exists, which keeps render code that reads
        /// PaginatedResults from running against null.
        /// </summary>
        public bool IsLoading => Loading || PaginatedResults is null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.AdminPanelTitle("System Events", CurrentPage));
            builder.AddComponentParameter(2, "SeoIndex", false);
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderContent);
            builder.CloseComponent();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Class", "align-content-center align-stretch");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderFilters);
            builder.CloseComponent();

            builder.AddContent(3, RenderPaginationControls());

            // While loading, the method returns after the skeleton, so the summary, the event list
            // and the bottom controls are not rendered, since they all read PaginatedResults; the
            // filters and the top pagination stay on screen.
            if (IsLoading)
            {
                builder.OpenComponent<MudSkeleton>(4);
                builder.AddComponentParameter(5, "SkeletonType", SkeletonType.Rectangle);
                builder.AddComponentParameter(6, "Height", "750px");
                builder.AddComponentParameter(7, "Animation", Animation.Wave);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudItem>(8);
            builder.AddComponentParameter(9, "xs", 12);
            builder.AddComponentParameter(10, "Class", "align-center d-flex flex-row justify-space-between");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderSummary);
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(12);
            builder.AddComponentParameter(13, "Spacing", 2);
            builder.AddComponentParameter(14, "Justify", (Justify?)Justify.FlexEnd);
            builder.AddComponentParameter(15, "AlignItems", (AlignItems?)AlignItems.Stretch);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)RenderEvents);
            builder.CloseComponent();

            builder.AddContent(17, RenderPaginationControls());
            builder.AddContent(18, RenderPageJumpControls());
        }

        private void RenderFilters(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", 7);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(typeBuilder =>
            {
                // Clearable with placeholder "All": clearing sends a null type, which means no
                // type filter.
                typeBuilder.OpenComponent<MudSelect<string>>(0);
                typeBuilder.AddComponentParameter(1, "Value", _searchFilter.Type);
                typeBuilder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, OnTypeChanged));
                typeBuilder.AddComponentParameter(3, "Margin", Margin.Dense);
                typeBuilder.AddComponentParameter(4, "Variant", Variant.Outlined);
                typeBuilder.AddComponentParameter(5, "Label", "Type");
                typeBuilder.AddComponentParameter(6, "Placeholder", "All");
                typeBuilder.AddComponentParameter(7, "Class", "main-page-background");
                typeBuilder.AddComponentParameter(8, "MultiSelection", false);
                typeBuilder.AddComponentParameter(9, "Clearable", true);
                typeBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    // Each RenderSelectItem call uses three sequence numbers, so the calls step by
                    // three; the item at 3 takes 3, 4 and 5 and does not collide with the item at
                    // 0.
                    RenderSelectItem(itemsBuilder, 0, "SystemEvent:Clans:ClansImported", "Clans Imported");
                    RenderSelectItem(itemsBuilder, 3, "SystemEvent:Characters:CharactersRefreshed", "Characters Refreshed");
                    RenderSelectItem(itemsBuilder, 6, "SystemEvent:Items:ItemsUpdated", "Items Updated");
                    RenderSelectItem(itemsBuilder, 9, "SystemEvent:Security:UserCreated", "User Created");
                }));
                typeBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(4);
            builder.AddComponentParameter(5, "xs", 12);
            builder.AddComponentParameter(6, "md", 5);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(sortBuilder =>
            {
                sortBuilder.OpenComponent<MudSelect<SortOrder>>(0);
                sortBuilder.AddComponentParameter(1, "Label", "Sort");
                sortBuilder.AddComponentParameter(2, "Value", _searchFilter.Sort);
                sortBuilder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<SortOrder>(this, OnSortChanged));
                sortBuilder.AddComponentParameter(4, "Placeholder", "All");
                sortBuilder.AddComponentParameter(5, "Class", "main-page-background");
                // Only the sort select is disabled while loading; the type select stays usable.
                sortBuilder.AddComponentParameter(6, "Disabled", IsLoading);
                sortBuilder.AddComponentParameter(7, "Variant", Variant.Outlined);
                sortBuilder.AddComponentParameter(8, "MultiSelection", false);
                sortBuilder.AddComponentParameter(9, "SelectAll", false);
                sortBuilder.AddComponentParameter(10, "Margin", Margin.Dense);
                sortBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    RenderSelectItem(itemsBuilder, 0, SortOrder.Descending, SortOrderExtensions.GetDisplayName(SortOrder.Descending));
                    RenderSelectItem(itemsBuilder, 3, SortOrder.Ascending, SortOrderExtensions.GetDisplayName(SortOrder.Ascending));
                }));
                sortBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one MudSelectItem with the given value and a text label, using sequence, sequence
        /// + 1 and sequence + 2.
        /// </summary>
        private static void RenderSelectItem<T>(RenderTreeBuilder builder, int sequence, T value, string text)
        {
            builder.OpenComponent<MudSelectItem<T>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", value);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, text)));
            builder.CloseComponent();
        }

        private void RenderSummary(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h5);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(textBuilder =>
            {
                // Reads as items on this page against the total matching the filter, such as "25 /
                // 340 Events".
                textBuilder.AddContent(0, PaginatedResults.Count);
                textBuilder.AddContent(1, " / ");
                textBuilder.AddContent(2, PaginatedResults.TotalCount);
                textBuilder.AddContent(3, " Events");
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudIconButton>(3);
            builder.AddComponentParameter(4, "Variant", Variant.Text);
            builder.AddComponentParameter(5, "Color", Color.Default);
            builder.AddComponentParameter(6, "Icon", Icons.Material.Filled.Refresh);
            // Refetches the current page with the current filter without navigating, so the URL
            // stays as it is.
            builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => LoadEventsAsync(CurrentPage)));
            builder.CloseComponent();
        }

        private void RenderEvents(RenderTreeBuilder builder)
        {
            foreach (SystemEventInfoBase systemEvent in PaginatedResults.Items)
            {
                builder.OpenComponent<SystemEventBox>(0);
                builder.AddComponentParameter(1, "Event", systemEvent);
                builder.AddComponentParameter(2, "Loading", IsLoading);
                builder.CloseComponent();
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Loading is switched on before any fetch so the skeleton shows during the
                // request.
                ToggleLoading(true);
                // LoadQueryParams is the left operand, so it always runs and refreshes
                // _searchFilter from the URL. HasPageChanged is checked only when the filter is
                // unchanged. If neither holds, no request is made.
                Task anyLoadingTask = (LoadQueryParams() || HasPageChanged ? LoadEventsAsync(RequestedPageNumber) : Task.CompletedTask);
                await Task.WhenAll(anyLoadingTask);
            }
            finally
            {
                // If no fetch has happened yet, or the fetch threw, an empty result with total 0
                // is put in place so rendering and the base class get a non-null result; a thrown
                // exception still propagates after this block.
                PaginatedResults ??= new PaginatedResults<SystemEventInfoBase>(Enumerable.Empty<SystemEventInfoBase>(), 0);
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// Puts the filter into the URL instead of fetching; the data is read again from the query
        /// string by LoadQueryParams.
        /// </summary>
        private void PerformSearch(int page)
        {
            this.NavigateToPage(page, BuildQueryParams());
            ToggleLoading(false);
        }


        private async Task LoadEventsAsync(int page)
        {
            // Debug logging happens only when rendering on the client.
            if (RenderLocation.IsClient)
                Log.LogDebug("Requesting system event log from the server");
            ToggleLoading(true);
            if (_searchFilter == null)
                _searchFilter = new SystemEventSearchFilter();

            // The skip offset for the page is computed from the filter's own Limit and stored on
            // the filter before the request, so the provider receives it.
            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(page, _searchFilter.Limit);
            try
            {
                PaginatedResults = await Provider.FindAsync(_searchFilter);

                if (RenderLocation.IsClient)
                {
                    // Cloned because _searchFilter is mutated in place; storing the same reference
                    // would make the later Equals check compare the object with itself and never
                    // see a change. If FindAsync throws, this snapshot is not taken, so the next
                    // parameter set retries the fetch.
                    this._previousSearchFilter = (SystemEventSearchFilter)this._searchFilter.Clone();
                    Log.LogDebug("{Count} system events received from the server", PaginatedResults.Count);
                }
            }
            finally
            {
                // Loading is cleared even when the provider throws; the exception still reaches
                // the caller.
                ToggleLoading(false);
            }
        }

        private void OnTypeChanged(string type)
        {
            // Selecting the value already in use does nothing, so no navigation happens.
            if (type == _searchFilter.Type)
                return;
            _searchFilter.Type = type;
            // A new type changes the result set, so the search restarts at page 1, because the old
            // page may lie past the new end.
            PerformSearch(1);
        }

        private void OnSortChanged(SortOrder sort)
        {
            if (sort == _searchFilter.Sort)
                return;
            _searchFilter.Sort = sort;
            // Sorting reorders the same set, so the current page is kept.
            PerformSearch(CurrentPage);
        }

        private bool LoadQueryParams()
        {
            // Skip, type and sort are overwritten from the URL on every parameter set, so the
            // query string decides the filter.
            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(RequestedPageNumber, ItemsPerPage);
            _searchFilter.Limit = ItemsPerPage;

            // A blank or whitespace type becomes null, meaning all types; any other value is
            // trimmed.
            _searchFilter.Type = (string.IsNullOrWhiteSpace(QueryType) ? null : QueryType.Trim());
            // A missing or unparsable sort falls back to Descending.
            _searchFilter.Sort = (SortOrderExtensions.TryParseQueryStringValue(QuerySort, true, out SortOrder sort) ? sort : SortOrder.Descending);

            // True when the filter rebuilt from the URL does not equal the snapshot of the last
            // fetch.
            return !_searchFilter.Equals(_previousSearchFilter);
        }

        /// <summary>
        /// Default values map to null: a blank type and Descending sort. This mirrors the defaults
        /// in LoadQueryParams, so a URL with or without them yields the same filter. Keys compare
        /// case-insensitively.
        /// </summary>
        public Dictionary<string, object> BuildQueryParams()
        {
            return new Dictionary<string, object>(capacity: 6, comparer: StringComparer.OrdinalIgnoreCase)
            {
                [QueryParams.Type] = (string.IsNullOrWhiteSpace(_searchFilter.Type) ? null : _searchFilter.Type),
                [QueryParams.Sort] = (_searchFilter.Sort == SortOrder.Descending ? null : _searchFilter.Sort.ToQueryStringValue())
            };
        }
    }
}
