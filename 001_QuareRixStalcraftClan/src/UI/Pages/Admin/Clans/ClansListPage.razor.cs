/*
 * Lists clans for the admin area, filtered and sorted by values carried in the page's query
 * string, with a button on each row that resets that clan's view count. Filter controls change an
 * in-memory ClanSearchFilter and then navigate to an address built from it. That address comes
 * back as query parameters, and OnParametersSetAsync reads them into the same filter. When the
 * filter or the page changed, it fetches one page of clans from IClanProvider. A summary loaded
 * once supplies the overall clan count, and the loading flag, the fetched page and the summary
 * together decide whether the render shows the table or a placeholder skeleton.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Admin.Clans;
using QuareRix.StalcraftClan.UI.Components.Clans;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Navigation;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Clans
{
    /// <summary>
    /// Reachable at /admin/clans inside AdminLayout; the page number members, PaginatedResults,
    /// HasPageChanged, NavigateToPage and the pagination render helpers used below come from
    /// PaginatedPageBase.
    /// </summary>
    [Route("/admin/clans")]
    [Layout(typeof(AdminLayout))]
    public class ClansListPage : PaginatedPageBase<ClanInfo>
    {
        [Inject]
        private ILogger<ClansListPage> Log { get; set; } = null!;
        [Inject]
        private IClanProvider Provider { get; set; } = null!;
        [Inject]
        private IDialogService Dialogs { get; set; } = null!;
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; } = null!;
        [Inject]
        private IResponseOverride ResponseOverride { get; set; } = null!;
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = null!;

        /// <summary>
        /// Query string keys shared by the [SupplyParameterFromQuery] properties and
        /// BuildQueryParams, so a value the page writes into the address is read back under the
        /// same name.
        /// </summary>
        private static class QueryParams
        {
            public const string Name = "name";
            public const string Regions = "region";
            public const string Factions = "faction";
            public const string Recruitment = "recruitment";
            public const string Languages = "language";
            public const string Activities = "activities";
            public const string Sort = "sort";
            public const string Edited = "edited";
        }

        /// <summary>
        /// Every filter except Edited arrives as a raw string and is turned into a typed value only
        /// in LoadQueryParams.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Name)]
        public string? QueryName { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Regions)]
        public string? QueryRegions { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Factions)]
        public string? QueryFactions { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Recruitment)]
        public string? QueryRecruitment { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Languages)]
        public string? QueryLanguages { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Activities)]
        public string? QueryActivities { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Sort)]
        public string? QueryOrderBy { get; init; }
        [Parameter, SupplyParameterFromQuery(Name = QueryParams.Edited)]
        public bool? QueryEdited { get; init; }

        /// <summary>
        /// Working filter that the controls edit in place and that every search sends; the ID lives
        /// only here, because the address has no ID key.
        /// </summary>
        private ClanSearchFilter _searchFilter = new ClanSearchFilter();
        /// <summary>
        /// Copy of the filter taken after the last clan load on the client; LoadQueryParams
        /// compares against it to skip a reload when the address brings back the same filter.
        /// </summary>
        private ClanSearchFilter? _previousSearchFilter = null;
        /// <summary>
        /// Overall clan count from the provider, null until the first summary load finishes.
        /// </summary>
        private ClansSummary? _summary = null;

        protected override int ItemsPerPage => _searchFilter.Limit;

        /// <summary>
        /// True while a load runs and also before the first page of results or the summary exists;
        /// the render reads PaginatedResults.TotalCount and _summary.TotalCount only when this is
        /// false.
        /// </summary>
        public bool IsLoading => Loading || PaginatedResults is null || _summary is null;

        /// <summary>
        /// Runs on every parameter set, including each navigation started by PerformSearch, so the
        /// query string drives what is loaded.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                ToggleLoading(true);

                // The summary is requested only while still null, so after the first success it is
                // never fetched again for this component instance.
                Task loadSummaryTask = _summary is null 
                    ? LoadSummaryAsync()
                    : Task.CompletedTask;
                // LoadQueryParams sits on the left of the ||, so it runs every time and refreshes
                // the filter from the address even when only the page changed; the search runs
                // when either the filter or the page differs.
                Task searchTask = LoadQueryParams() || HasPageChanged 
                    ? LoadClansAsync(RequestedPageNumber)
                    : Task.CompletedTask;
                // Summary and search run at the same time; an exception from either propagates
                // after the finally block below.
                await Task.WhenAll(loadSummaryTask, searchTask);
            }
            finally
            {
                // An empty result is set before base.OnParametersSetAsync, so the base and the
                // render get a non-null result even when no search has run yet or the search
                // threw.
                PaginatedResults ??= PaginatedResults<ClanInfo>.Empty();
                await base.OnParametersSetAsync();
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// One provider call; its result is kept because OnParametersSetAsync calls this only while
        /// _summary is null.
        /// </summary>
        private async Task LoadSummaryAsync()
        {
            _summary = await Provider.GetClansSummaryAsync();
        }

        /// <summary>
        /// Does not fetch clans itself: it moves to the given page with an address built from the
        /// current filter, and the fetch happens when that address returns through
        /// OnParametersSetAsync.
        /// </summary>
        private void PerformSearch(int page)
        {
            NavigateToPage(page, BuildQueryParams(), false, false);
            // The loading flag is cleared right after navigating; OnParametersSetAsync sets it
            // again when the new parameters arrive.
            ToggleLoading(false);
        }

        /// <summary>
        /// Loads one page of clans with the current filter into PaginatedResults.
        /// </summary>
        private async Task LoadClansAsync(int page) 
        {
            if (RenderLocation.IsClient)
                Log.LogDebug("Requesting clans from the server");

            ToggleLoading(true);
            // Skip is worked out here from the page number and Limit, so callers pass only a page;
            // ResetViewsAsync relies on this to reload CurrentPage.
            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(page, _searchFilter.Limit);
            try
            {

                PaginatedResults = await Provider.FindPublicClansAsync(_searchFilter);
                if (RenderLocation.IsClient)
                {
                    // A clone is stored because the change handlers mutate _searchFilter in place;
                    // holding the same reference would make every later comparison in
                    // LoadQueryParams equal. Only client-side loads record the copy, so a
                    // server-side render leaves the comparison base as it was.
                    _previousSearchFilter = (ClanSearchFilter)_searchFilter.Clone();
                    Log.LogDebug("{Count} clans received from the server", PaginatedResults.Count);
                }
            }
            finally
            {
                // Clears the loading flag even when the provider throws; the exception still
                // reaches the caller.
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// Shared by the Name and ID fields; keys other than Enter are ignored, and Enter searches
        /// from page 1 with whatever values the fields have stored so far.
        /// </summary>
        private void OnNameOrIdEnterPress(KeyboardEventArgs e)
        {
            if (!e.IsEnter())
                return;
            PerformSearch(1);
        }

        /// <summary>
        /// The search button starts a new search from page 1, like Enter.
        /// </summary>
        private void OnNameOrIdButtonClick()
        {
            PerformSearch(1);
        }

        /// <summary>
        /// Asks for confirmation through ResetClanViewsDialog, which is shown the clan's region,
        /// name, faction, total views and last view time.
        /// </summary>
        private async Task ResetViewsAsync(ClanInfo clan)
        {
            DialogOptions options = new DialogOptions()
            {
                CloseButton = false,
                CloseOnEscapeKey = true
            };
            IDialogReference? dialog = Dialogs.Show<ResetClanViewsDialog>("Reset Clan's views?",
                ResetClanViewsDialog.BuildParameters(clan.Region, clan.Name, clan.Faction, clan.TotalViews, clan.LastViewTimestamp),
                options);
            DialogResult result = await dialog.Result;

            // Goes on only when the dialog closed without cancel and returned a boxed true; any
            // other data, null included, leaves the views untouched.
            if (result.Canceled || result.Data is not true)
                return;

            // Setting loading makes IsLoading disable the filters and the Reset buttons during the
            // reset and reload; LoadClansAsync clears it when the reload ends.
            ToggleLoading(true);

            await Provider.ResetClanViewsAsync(clan.ID);
            // Reloads the page on screen so the new view count appears; it does not navigate, so
            // the address stays as it was.
            await LoadClansAsync(CurrentPage);
        }

        /// <summary>
        /// Stores the text typed into the ID field without starting a search; Enter or the search
        /// icon starts it.
        /// </summary>
        private void OnIdChanged(string? value)
        {
            // Blank or whitespace-only input clears the ID filter.
            if (string.IsNullOrWhiteSpace(value))
            {
                _searchFilter.ID = null;
                return;
            }
            // Input that parses neither as a long nor as a Base64Guid is dropped, and the previous
            // ID stays in the filter. long.TryParse accepts surrounding whitespace, so " 42 "
            // passes and is stored as "42" after Trim.
            if (!(long.TryParse(value, out long _) || Base64Guid.TryParse(value, out Base64Guid _)))
                return;
            _searchFilter.ID = value.Trim();
        }

        /// <summary>
        /// A new faction set changes which clans match, so the search restarts at page 1; the
        /// equality check skips a navigation when the dropdown reports the value already held.
        /// </summary>
        private void OnFactionsChanged(StalcraftFaction factions)
        {
            if (factions == _searchFilter.Factions)
                return;
            
            _searchFilter.Factions = factions;
            PerformSearch(1);
        }

        /// <summary>
        /// Also called from the region cell of each table row with that clan's single region, which
        /// replaces any region selection with just that region.
        /// </summary>
        private void OnRegionsChanged(StalcraftRegion regions)
        {
            if (regions == _searchFilter.Regions)
                return;
            _searchFilter.Regions = regions;
            PerformSearch(1);
        }

        /// <summary>
        /// Edited is three-valued: null matches both edited and unedited clans, true only edited
        /// ones, false only unedited ones; a change restarts at page 1.
        /// </summary>
        private void OnEditedChanged(bool? value)
        {
            if (value == _searchFilter.Edited)
                return;

            _searchFilter.Edited = value;
            PerformSearch(1);
        }

        /// <summary>
        /// Sorting reorders the same matching set without changing its size, so the search stays on
        /// CurrentPage instead of going back to page 1.
        /// </summary>
        private void OnOrderByChanged(ClanSort sort)
        {
            if (sort == _searchFilter.Sort)
                return;

            _searchFilter.Sort = sort;
            PerformSearch(CurrentPage);
        }

        /// <summary>
        /// Rebuilds the filter from the query parameters and reports whether it differs from
        /// _previousSearchFilter. The ID is not touched, so an ID stored by OnIdChanged stays in
        /// the filter across navigations.
        /// </summary>
        private bool LoadQueryParams()
        {
            // Skip follows RequestedPageNumber so the filter matches the page about to be loaded.
            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(RequestedPageNumber, ItemsPerPage);
            _searchFilter.Limit = ItemsPerPage;

            _searchFilter.Name = QueryName;
            // Missing or unparsable values fall back to 0 (no filtering) for flag filters, and to
            // ClanSearchFilter.DefaultSort for sort. A malformed address therefore still shows a list.
            _searchFilter.Regions = StalcraftRegionExtensions.TryParseQueryStringValue(QueryRegions, true, out StalcraftRegion regions) ? regions : 0;
            _searchFilter.Factions = StalcraftFactionExtensions.TryParseQueryStringValue(QueryFactions, true, out StalcraftFaction factions) ? factions : 0;
            _searchFilter.Recruitment = ClanRecruitmentExtensions.TryParseQueryStringValue(QueryRecruitment, true, out ClanRecruitment recruitment) ? recruitment : 0;
            // Languages are read with TryParse, because BuildQueryParams writes either a flag name
            // or a number. Both forms must parse back to the same value.
            _searchFilter.Languages = ClanLanguageExtensions.TryParse(QueryLanguages, true, out ClanLanguage languages) ? languages : 0;
            _searchFilter.Sort = ClanSortExtensions.TryParseQueryStringValue(QueryOrderBy, true, out ClanSort sort) ? sort : ClanSearchFilter.DefaultSort;
            _searchFilter.Activities = ClanActivityExtensions.TryParseQueryStringValue(QueryActivities, true, out ClanActivity activities) ? activities : 0;
            _searchFilter.Edited = QueryEdited;

            // Before any client-side load there is no copy, and the filter is compared against
            // null.
            return !_searchFilter.Equals(_previousSearchFilter);
        }

        /// <summary>
        /// Turns the filter back into query values, the inverse of LoadQueryParams. Inactive
        /// filters map to null, and the sort maps to null when it equals DefaultSort, which
        /// LoadQueryParams restores when the key is absent. Names are trimmed, and whitespace-only
        /// names are dropped. Languages with two flags set are written as the number of the
        /// combined value, and a single flag is written as its name. Recruitment and Activities
        /// have no control here but are carried through, so an incoming address keeps them. Keys
        /// compare case-insensitively.
        /// </summary>
        public Dictionary<string, object?> BuildQueryParams()
        {
            return new Dictionary<string, object?>(6, StringComparer.OrdinalIgnoreCase)
            {
                [QueryParams.Name] = string.IsNullOrWhiteSpace(_searchFilter.Name) ? null : _searchFilter.Name.Trim(),
                [QueryParams.Regions] = _searchFilter.IsFilteringRegions ? _searchFilter.Regions.ToQueryStringValue() : null,
                [QueryParams.Factions] = _searchFilter.IsFilteringFactions ? _searchFilter.Factions.ToQueryStringValue() : null,
                [QueryParams.Recruitment] = _searchFilter.IsFilteringRecruitment ? _searchFilter.Recruitment.ToQueryStringValue() : null,
                [QueryParams.Languages] = _searchFilter.IsFilteringLanguages
                    ? (_searchFilter.Languages.GetSetFlagsCount() > 1 ? ((long)_searchFilter.Languages).ToString() : _searchFilter.Languages.ToStringFast())
                    : null,
                [QueryParams.Activities] = _searchFilter.IsFilteringActivities ? _searchFilter.Activities.ToQueryStringValue() : null,
                [QueryParams.Edited] = _searchFilter.Edited,
                [QueryParams.Sort] = _searchFilter.Sort == ClanSearchFilter.DefaultSort ? null : _searchFilter.Sort.ToQueryStringValue(),
            };
        }

        /// <summary>
        /// Renders page metadata, the filter grid and top pagination, then either a skeleton or the
        /// result count, table, bottom pagination and page jump. Sequence numbers are fixed per
        /// position so the renderer can match old and new output, and every row in the loop reuses
        /// the same numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageMeta>(0);
            // The title carries CurrentPage, and SeoIndex false keeps the admin list out of search
            // indexing.
            __builder.AddComponentParameter(1, "Title", AppTitleBuilder.AdminPanelTitle("Clans", CurrentPage));
            __builder.AddComponentParameter(2, "SeoIndex", false);
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\n\n");
            __builder.OpenComponent<MudStack>(4);
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<MudGrid>(6);
                __builder2.AddComponentParameter(7, "Class", "align-content-center align-stretch");
                __builder2.AddAttribute(8, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudItem>(9);
                    __builder3.AddComponentParameter(10, "xs", 6);
                    __builder3.AddComponentParameter(11, "md", 3);
                    __builder3.AddAttribute(12, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        // The Name field only stores its value through ValueChanged; a search
                        // starts on Enter or on the search icon, both through PerformSearch(1),
                        // and input length is capped at ClanSearchFilter.MaxNameLength.
                        __builder4.OpenComponent<MudTextField<string?>>(13);
                        __builder4.AddComponentParameter(14, "Margin", Margin.Dense);
                        __builder4.AddComponentParameter(15, "Variant", Variant.Outlined);
                        __builder4.AddComponentParameter(16, "Label", "Name");
                        __builder4.AddComponentParameter(17, "Placeholder", "*");
                        __builder4.AddComponentParameter(18, "Class", "main-page-background");
                        __builder4.AddComponentParameter(19, "Disabled", IsLoading);
                        __builder4.AddComponentParameter(20, "Clearable", true);
                        __builder4.AddComponentParameter(21, "MaxLength", ClanSearchFilter.MaxNameLength);
                        __builder4.AddComponentParameter(22, "Adornment", Adornment.End);
                        __builder4.AddComponentParameter(23, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnNameOrIdEnterPress));
                        __builder4.AddComponentParameter(24, "AdornmentIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                        __builder4.AddComponentParameter(25, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNameOrIdButtonClick));
                        __builder4.AddComponentParameter(26, "Value", _searchFilter.Name);
                        __builder4.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _searchFilter.Name = __value, _searchFilter.Name)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(28, "\n        ");
                    __builder3.OpenComponent<MudItem>(29);
                    __builder3.AddComponentParameter(30, "xs", 6);
                    __builder3.AddComponentParameter(31, "md", 3);
                    __builder3.AddAttribute(32, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        // The ID field writes through OnIdChanged instead of a plain assignment,
                        // so input that is not a valid ID is never stored.
                        __builder4.OpenComponent<MudTextField<string?>>(33);
                        __builder4.AddComponentParameter(34, "Value", _searchFilter.ID);
                        __builder4.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string?>(this, OnIdChanged));
                        __builder4.AddComponentParameter(36, "Margin", Margin.Dense);
                        __builder4.AddComponentParameter(37, "Variant", Variant.Outlined);
                        __builder4.AddComponentParameter(38, "Label", "ID");
                        __builder4.AddComponentParameter(39, "Placeholder", "*");
                        __builder4.AddComponentParameter(40, "Class", "main-page-background");
                        __builder4.AddComponentParameter(41, "Disabled", IsLoading);
                        __builder4.AddComponentParameter(42, "Clearable", true);
                        __builder4.AddComponentParameter(43, "MaxLength", ClanSearchFilter.MaxIdLength);
                        __builder4.AddComponentParameter(44, "Adornment", Adornment.End);
                        __builder4.AddComponentParameter(45, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnNameOrIdEnterPress));
                        __builder4.AddComponentParameter(46, "AdornmentIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                        __builder4.AddComponentParameter(47, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNameOrIdButtonClick));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(48, "\n        ");
                    __builder3.OpenComponent<MudItem>(49);
                    __builder3.AddComponentParameter(50, "xs", 6);
                    __builder3.AddComponentParameter(51, "md", 3);
                    __builder3.AddAttribute(52, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        // Region and faction dropdowns are multi-select with a select-all option,
                        // and each change navigates at once through its handler.
                        __builder4.OpenComponent<StalcraftRegionDropdown>(53);
                        __builder4.AddComponentParameter(54, "Value", _searchFilter.Regions);
                        __builder4.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<StalcraftRegion>(this, OnRegionsChanged));
                        __builder4.AddComponentParameter(56, "Placeholder", "*");
                        __builder4.AddComponentParameter(57, "AllSelectedText", "*");
                        __builder4.AddComponentParameter(58, "Class", "main-page-background");
                        __builder4.AddComponentParameter(59, "Disabled", IsLoading);
                        __builder4.AddComponentParameter(60, "SelectAll", true);
                        __builder4.AddComponentParameter(61, "MultiSelect", true);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(62, "\n        ");
                    __builder3.OpenComponent<MudItem>(63);
                    __builder3.AddComponentParameter(64, "xs", 6);
                    __builder3.AddComponentParameter(65, "md", 3);
                    __builder3.AddAttribute(66, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<StalcraftFactionDropdown>(67);
                        __builder4.AddComponentParameter(68, "Value", _searchFilter.Factions);
                        __builder4.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<StalcraftFaction>(this, OnFactionsChanged));
                        __builder4.AddComponentParameter(70, "Placeholder", "*");
                        __builder4.AddComponentParameter(71, "AllSelectedText", "*");
                        __builder4.AddComponentParameter(72, "Class", "main-page-background");
                        __builder4.AddComponentParameter(73, "Disabled", IsLoading);
                        __builder4.AddComponentParameter(74, "SelectAll", true);
                        __builder4.AddComponentParameter(75, "MultiSelect", true);
                        __builder4.AddComponentParameter(76, "EnableBaseFactions", true);
                        __builder4.AddComponentParameter(77, "EnableSubFactions", true);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(78, "\n        \n        ");
                    __builder3.OpenComponent<MudItem>(79);
                    __builder3.AddComponentParameter(80, "xs", 6);
                    __builder3.AddComponentParameter(81, "md", 3);
                    __builder3.AddAttribute(82, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        // A three-state checkbox whose label text follows the null, true and false
                        // states of the Edited filter.
                        __builder4.OpenComponent<MudCheckBox<bool?>>(83);
                        __builder4.AddComponentParameter(84, "Value", _searchFilter.Edited);
                        __builder4.AddComponentParameter(85, "ValueChanged", EventCallback.Factory.Create<bool?>(this, OnEditedChanged));
                        __builder4.AddComponentParameter(86, "TriState", true);
                        __builder4.AddComponentParameter(87, "Color", Color.Primary);
                        __builder4.AddAttribute(88, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddContent(89, _searchFilter.Edited is null ? "Edited & Unedited" : (_searchFilter.Edited.Value ? "Edited Only" : "Unedited Only"));
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(90, "\n        ");
                    __builder3.OpenComponent<MudItem>(91);
                    __builder3.AddComponentParameter(92, "xs", 6);
                    __builder3.AddComponentParameter(93, "md", 3);
                    __builder3.AddAttribute(94, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        // Each pick in the sort dropdown goes through OnOrderByChanged, which
                        // keeps the current page.
                        __builder4.OpenComponent<ClanOrderDropdown>(95);
                        __builder4.AddComponentParameter(96, "Value", _searchFilter.Sort);
                        __builder4.AddComponentParameter(97, "Disabled", IsLoading);
                        __builder4.AddComponentParameter(98, "Variant", Variant.Outlined);
                        __builder4.AddComponentParameter(99, "ValueChanged", EventCallback.Factory.Create<ClanSort>(this, OnOrderByChanged));
                        __builder4.AddComponentParameter(100, "ShowAdminFilters", true);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(101, "\n\n    ");
                // The top pagination controls render in both states, so they stay visible while a
                // page loads.
                __builder2.AddContent(102, RenderPaginationControls());
                // The skeleton takes the table's place while IsLoading holds, which also keeps the
                // null results and summary out of the branch below.
                if (IsLoading)
                {
                    __builder2.OpenComponent<MudSkeleton>(103);
                    __builder2.AddComponentParameter(104, "SkeletonType", SkeletonType.Rectangle);
                    __builder2.AddComponentParameter(105, "Height", "750px");
                    __builder2.AddComponentParameter(106, "Animation", Animation.Wave);
                    __builder2.CloseComponent();
                }
                else
                {
                    __builder2.OpenComponent<MudItem>(107);
                    __builder2.AddComponentParameter(108, "xs", 12);
                    __builder2.AddComponentParameter(109, "Class", "align-center");
                    __builder2.AddAttribute(110, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<MudText>(111);
                        __builder3.AddComponentParameter(112, "Typo", Typo.h5);
                        __builder3.AddAttribute(113, "ChildContent", (RenderFragment)(__builder4 =>
                        {
                            // The first figure is the number of clans matching the filter, and the
                            // second is the overall count from the summary.
                            __builder4.AddContent(114, PaginatedResults.TotalCount);
                            __builder4.AddContent(115, " Clans / ");
                            __builder4.AddContent(116, _summary.TotalCount);
                            __builder4.AddContent(117, " Total");
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                    __builder2.OpenComponent<MudSimpleTable>(118);
                    __builder2.AddComponentParameter(119, "Hover", true);
                    __builder2.AddAttribute(120, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.AddMarkupContent(121, "<thead><tr><th>Tag</th>\n                    <th>Name</th>\n                    <th>Region</th>\n                    <th>Views Count</th>\n                    <th>Last View</th>\n                    <th>Created</th>\n                    <th>Last Modified</th>\n                    <th></th>\n                    <th></th></tr></thead>\n            ");
                        __builder3.OpenElement(122, "tbody");
                        // One row for each clan in the current page of results.
                        foreach (ClanInfo clan in PaginatedResults.Items)
                        {
                            __builder3.OpenElement(123, "tr");
                            __builder3.OpenElement(124, "td");
                            __builder3.AddContent(125, clan.Tag);
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(126, "\n                        ");
                            __builder3.OpenElement(127, "td");
                            __builder3.AddContent(128, clan.Name);
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(129, "\n                        ");
                            __builder3.OpenElement(130, "td");
                            __builder3.OpenElement(131, "span");
                            __builder3.AddAttribute(132, "class", "click-select-underlined cursor-pointer");
                            // Clicking the region narrows the list to that clan's region and
                            // restarts at page 1.
                            __builder3.AddAttribute(133, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => OnRegionsChanged(clan.Region)));
                            __builder3.AddContent(134, StalcraftRegionExtensions.ToUrlValue(clan.Region));
                            __builder3.CloseElement();
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(135, "\n                        ");
                            __builder3.OpenElement(136, "td");
                            __builder3.AddContent(137, clan.TotalViews);
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(138, "\n                        ");
                            __builder3.OpenElement(139, "td");
                            __builder3.OpenComponent<InlineTimestamp>(140);
                            __builder3.AddComponentParameter(141, "Timestamp", clan.LastViewTimestamp);
                            __builder3.AddComponentParameter(142, "DisableHighlight", true);
                            __builder3.AddComponentParameter(143, "DisablePadding", true);
                            __builder3.AddComponentParameter(144, "Format", TimestampFormat.ShortDate);
                            __builder3.AddComponentParameter(145, "EnableTooltip", true);
                            __builder3.AddComponentParameter(146, "TooltipFormat", TimestampFormat.ShortDateTime);
                            __builder3.CloseComponent();
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(147, "\n                        ");
                            __builder3.OpenElement(148, "td");
                            __builder3.OpenComponent<InlineTimestamp>(149);
                            __builder3.AddComponentParameter(150, "Timestamp", clan.CreatedTimestamp);
                            __builder3.AddComponentParameter(151, "DisableHighlight", true);
                            __builder3.AddComponentParameter(152, "DisablePadding", true);
                            __builder3.AddComponentParameter(153, "Format", TimestampFormat.ShortDate);
                            __builder3.AddComponentParameter(154, "EnableTooltip", true);
                            __builder3.AddComponentParameter(155, "TooltipFormat", TimestampFormat.ShortDateTime);
                            __builder3.CloseComponent();
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(156, "\n                        ");
                            __builder3.OpenElement(157, "td");
                            // ModifiedTimestamp is nullable, and a dash stands in when the clan
                            // has no modification time.
                            if (clan.ModifiedTimestamp.HasValue)
                            {
                                __builder3.OpenComponent<InlineTimestamp>(158);
                                __builder3.AddComponentParameter(159, "Timestamp", clan.ModifiedTimestamp.Value);
                                __builder3.AddComponentParameter(160, "DisableHighlight", true);
                                __builder3.AddComponentParameter(161, "DisablePadding", true);
                                __builder3.AddComponentParameter(162, "Format", TimestampFormat.ShortDate);
                                __builder3.AddComponentParameter(163, "EnableTooltip", true);
                                __builder3.AddComponentParameter(164, "TooltipFormat", TimestampFormat.ShortDateTime);
                                __builder3.CloseComponent();
                            }
                            else
                            {
                                __builder3.AddContent(165, "-");
                            }
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(166, "\n                        ");
                            __builder3.OpenElement(167, "td");
                            __builder3.OpenComponent<MudButton>(168);
                            __builder3.AddComponentParameter(169, "Href", LinkBuilder.GetClanLink(clan, false));
                            __builder3.AddComponentParameter(170, "Variant", Variant.Outlined);
                            __builder3.AddComponentParameter(171, "Color", Color.Primary);
                            __builder3.AddAttribute(172, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.AddContent(173, "View");
                            }));
                            __builder3.CloseComponent();
                            __builder3.CloseElement();
                            __builder3.AddMarkupContent(174, "\n                        ");
                            __builder3.OpenElement(175, "td");
                            __builder3.OpenComponent<MudButton>(176);
                            // The foreach variable is fresh on each pass, so every lambda captures
                            // its own row's clan and each button resets the right one.
                            __builder3.AddComponentParameter(177, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => ResetViewsAsync(clan)));
                            __builder3.AddComponentParameter(178, "Variant", Variant.Text);
                            __builder3.AddComponentParameter(179, "Color", Color.Error);
                            __builder3.AddComponentParameter(180, "Disabled", IsLoading);
                            __builder3.AddAttribute(181, "ChildContent", (RenderFragment)(__builder4 =>
                            {
                                __builder4.AddContent(182, "Reset Views");
                            }));
                            __builder3.CloseComponent();
                            __builder3.CloseElement();
                            __builder3.CloseElement();
                        }
                        __builder3.CloseElement();
                    }));
                    __builder2.CloseComponent();
                    // Bottom pagination and the page-jump control appear only once results are
                    // loaded.
                    __builder2.AddContent(183, RenderPaginationControls());
                    __builder2.AddContent(184, RenderPageJumpControls());
                }
            }));
            __builder.CloseComponent();
        }
    }
}
