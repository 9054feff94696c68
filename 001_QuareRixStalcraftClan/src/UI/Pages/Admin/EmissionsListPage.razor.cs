/*
 * Shows a paginated admin list of emission history, filtered by region, date range and sort order
 * that all live in the page's query string. Each time parameters are set, the filter is rebuilt
 * from the query. The one-time summary load and the emission fetch then run side by side. The
 * fetch is skipped when neither the filter nor the page has changed. UI handlers change the filter
 * and navigate with a rebuilt query, and LoadQueryParams reads those values back on the next
 * parameter pass. Picked dates are read as local time and stored as UTC Unix timestamps.
 */
using Microsoft.AspNetCore.Components;
using System.Runtime.CompilerServices;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Navigation;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.UI.Pages.Admin
{
    public partial class EmissionsListPage : PaginatedPageBase<EmissionInfo>
    {
        /// <summary>
        /// Query keys shared by the SupplyParameterFromQuery attributes and BuildQueryParams, so
        /// values written into the URL are read back under the same names.
        /// </summary>
        private static class QueryParams
        {
            public const string Regions = "region";
            public const string After = "after";
            public const string Before = "before";
            public const string Sort = "sort";
        }

        [Inject]
        private ILogger<EmissionsListPage> Log { get; set; }

        [Inject]
        private IEmissionHistoryProvider Provider { get; set; }

        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }

        [Inject]
        private IResponseOverride ResponseOverride { get; set; }

        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }

        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.Regions)]
        public string QueryRegions { get; init; }
        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.After)]
        public long? QueryAfter { get; init; }
        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.Before)]
        public long? QueryBefore { get; init; }
        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.Sort)]
        public string QuerySort { get; init; }

        private EmissionSearchFilter _searchFilter = new EmissionSearchFilter();
        /// <summary>
        /// Copy of the filter used for the last client-side fetch, and the baseline LoadQueryParams
        /// compares against; it is assigned only when rendering on the client.
        /// </summary>
        private EmissionSearchFilter _previousSearchFilter;

        /// <summary>
        /// Dates as picked, held apart from the filter so that an invalid range can be kept without
        /// being applied.
        /// </summary>
        private DateTime? _searchFromDate;
        private DateTime? _searchToDate;

        /// <summary>
        /// LoadQueryParams writes this back into Limit, so the page size stays at whatever Limit
        /// the filter already holds.
        /// </summary>
        protected override int ItemsPerPage => _searchFilter.Limit;
        public bool IsLoading => Loading || _summary == null
            || PaginatedResults == null;

        private EmissionsSummary _summary;

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                ToggleLoading(true);
                // The summary is fetched only once; later parameter passes reuse it.
                Task summaryTask = _summary == null
                    ? LoadSummaryAsync()
                    : Task.CompletedTask;

                // LoadQueryParams is the left operand, so it always runs and refreshes the filter,
                // even when only the page number changed.
                Task emissionsTask = LoadQueryParams() || HasPageChanged
                    ? LoadEmissionsAsync(RequestedPageNumber)
                    : Task.CompletedTask;

                await Task.WhenAll(new Task[] { summaryTask, emissionsTask });
            }
            finally
            {
                // Runs even if a load threw, leaving an empty zero-count result so IsLoading does
                // not stay true.
                if (PaginatedResults == null)
                    PaginatedResults = new PaginatedResults<EmissionInfo>(Enumerable.Empty<EmissionInfo>(), 0);
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }

        private async Task LoadSummaryAsync()
        {
            _summary = await Provider.GetEmissionsSummaryAsync();
        }

        private void PerformSearch(int page)
        {
            // Nothing is fetched here; the filter is encoded into the URL, and the load happens
            // when the new query values reach OnParametersSetAsync.
            NavigateToPage(page, BuildQueryParams(), false, false);
            ToggleLoading(false);
        }
        
        private async Task LoadEmissionsAsync(int page)
        {
            if (RenderLocation.IsClient)
                Log.LogDebug("Requesting emissions from the server");
            ToggleLoading(true);
            if (_searchFilter == null)
                _searchFilter = new EmissionSearchFilter();
            // Skip is recomputed from the requested page and the filter's Limit, replacing the
            // value LoadQueryParams set.
            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(page, _searchFilter.Limit);
            try
            {
                this.PaginatedResults = await Provider.GetEmissionHistoryAsync(_searchFilter);
                if (RenderLocation.IsClient)
                {
                    // A clone, so later handler edits to _searchFilter do not also change the
                    // baseline; a server-side load leaves the baseline unset.
                    _previousSearchFilter = (EmissionSearchFilter)_searchFilter.Clone();
                    Log.LogDebug("{Count} emissions received from the server", this.PaginatedResults.Count);
                }
            }
            finally
            {
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// Treats the picked value as local time and converts it to UTC. With addDay, the bound
        /// moves to one microsecond before the next day's start, so a To date includes the whole
        /// chosen day.
        /// </summary>
        private UnixTimestamp? OffsetTimezone(DateTime? dt, bool addDay)
        {
            if (!dt.HasValue)
                return null;
            dt = DateTime.SpecifyKind(dt.Value, DateTimeKind.Local).ToUniversalTime();
            if (addDay)
                dt = dt.Value.AddDays(1).AddMicroseconds(-1);
            return new UnixTimestamp(dt.Value);
        }

        private void OnRegionsChanged(StalcraftRegion regions)
        {
            // make sure we have regions defined, even if none selected
            if (regions == StalcraftRegion.Unknown)
                regions = StalcraftRegion.All;

            // An unchanged selection causes no navigation; a real change restarts at page 1.
            if (regions == _searchFilter.Regions)
                return;
            _searchFilter.Regions = regions;
            PerformSearch(1);
        }

        private void OnSortChanged(SortOrder sort)
        {
            if (sort == _searchFilter.Sort)
                return;
            _searchFilter.Sort = sort;
            // Sorting keeps the current page, unlike the region and date handlers, which return to
            // page 1.
            PerformSearch(CurrentPage);
        }

        private void OnDateAfterChanged(DateTime? date)
        {
            if (date == _searchFromDate)
                return;
            _searchFromDate = date;
            // The picked date stays recorded, but an invalid range neither updates the filter nor
            // searches.
            if (!IsDateRangeValid())
                return;
            _searchFilter.After = OffsetTimezone(_searchFromDate, addDay: false);
            PerformSearch(1);
        }

        private void OnDateBeforeChanged(DateTime? date)
        {
            if (date == _searchToDate)
                return;
            _searchToDate = date;
            if (!IsDateRangeValid())
                return;
            _searchFilter.Before = OffsetTimezone(_searchToDate, addDay: true);
            PerformSearch(1);
        }

        /// <summary>
        /// Valid when either end is open or From is strictly earlier than To; equal dates count as
        /// invalid.
        /// </summary>
        private bool IsDateRangeValid() =>
            !_searchFromDate.HasValue || !_searchToDate.HasValue
            || _searchFromDate.Value < _searchToDate.Value;

        private bool LoadQueryParams()
        {
            // The filter is fully rebuilt from the query. A missing or unparsable sort falls back
            // to Descending, and regions fall back to Unknown.
            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(RequestedPageNumber, ItemsPerPage);
            _searchFilter.Limit = ItemsPerPage;
            _searchFilter.Sort = SortOrderExtensions.TryParseQueryStringValue(QuerySort, true, out SortOrder sort)
                ? sort : SortOrder.Descending;
            _searchFilter.Regions = StalcraftRegionExtensions.TryParseQueryStringValue(QueryRegions, true, out StalcraftRegion regions)
                ? regions : StalcraftRegion.Unknown;
            _searchFilter.After = QueryAfter.HasValue ? new UnixTimestamp(QueryAfter.Value) : null;
            _searchFilter.Before = QueryBefore.HasValue ? new UnixTimestamp(QueryBefore.Value) : null;
            // True when the rebuilt filter differs from the last client-side fetch, which triggers
            // a reload.
            return !_searchFilter.Equals(_previousSearchFilter);
        }

        /// <summary>
        /// Defaults become null: regions when no region filtering applies, and sort when it is
        /// Descending. This matches the fallbacks in LoadQueryParams, so a round trip through the
        /// URL gives the same filter.
        /// </summary>
        public Dictionary<string, object> BuildQueryParams()
        {
            return new Dictionary<string, object>(6, StringComparer.OrdinalIgnoreCase)
            {
                [QueryParams.Regions] = _searchFilter.IsFilteringRegions
                    ? _searchFilter.Regions.ToQueryStringValue() : null,
                [QueryParams.After] = _searchFilter.After?.Value,
                [QueryParams.Before] = _searchFilter.Before?.Value,
                [QueryParams.Sort] = _searchFilter.Sort == SortOrder.Descending
                    ? null : _searchFilter.Sort.ToQueryStringValue()
            };
        }
    }
}
