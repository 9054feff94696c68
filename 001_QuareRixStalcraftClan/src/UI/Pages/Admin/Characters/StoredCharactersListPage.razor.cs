/*
 * Lists stored characters for admins, one page at a time, with filters for name, regions, sort
 * order and minimum faction, clan and name change counts. The query string drives the data:
 * OnParametersSetAsync copies the query values into _searchFilter, loads the summary once, and
 * reloads characters only when the filter differs from the last client-side snapshot or the page
 * changed. Filter inputs edit _searchFilter in memory, and PerformSearch passes the values from
 * BuildQueryParams to NavigateToPage. The markup is built by hand with fixed sequence numbers, and
 * resetting views asks for confirmation before it reloads the current page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Admin.Characters;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Layouts;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Navigation;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Admin.Characters
{
    /// <summary>
    /// Served at /admin/characters inside AdminLayout, and pages through StoredCharacterInfo items
    /// via PaginatedPageBase.
    /// </summary>
    [Layout(typeof(AdminLayout))]
    [Route("/admin/characters")]
    public class StoredCharactersListPage : PaginatedPageBase<StoredCharacterInfo>
    {
        #region Properties
        [Inject]
        private ILogger<StoredCharactersListPage> Log { get; set; }

        [Inject]
        private IPopularCharacterProvider ViewsProvider { get; set; }

        [Inject]
        private ICharacterProvider CharacterProvider { get; set; }

        [Inject]
        private IDialogService Dialogs { get; set; }
            
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }

        [Inject]
        private IResponseOverride ResponseOverride { get; set; }

        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }

        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Bound from the query string under the matching QueryParams key; an absent string
        /// parameter stays null.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.Name)]
        public string QueryName { get; init; }

        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.Regions)]
        public string QueryRegions { get; init; }

        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.Sort)]
        public string QuerySort { get; init; }

        /// <summary>
        /// An absent integer query parameter arrives as 0, which BuildQueryParams also writes back
        /// as null, so 0 means "no minimum".
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.MinNameChanges)]
        public int QueryMinNameChanges { get; init; }

        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.MinFactionChanges)]
        public int QueryMinFactionChanges { get; init; }

        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.MinClanChanges)]
        public int QueryMinClanChanges { get; init; }

        /// <summary>
        /// The page size is whatever Limit the filter holds, so the base class and the skip
        /// calculations share the same number.
        /// </summary>
        protected override int ItemsPerPage => _searchFilter.Limit;

        /// <summary>
        /// True while a load is running or before the first results and summary exist; it shows the
        /// skeleton and disables every input and the reset buttons.
        /// </summary>
        public bool IsLoading => Loading || PaginatedResults == null || _summary == null; 
        #endregion

        /// <summary>
        /// Mutated in place both by the input callbacks and by LoadQueryParams, so it always holds
        /// the latest intent, which may not have been searched yet.
        /// </summary>
        private CharacterSearchFilter _searchFilter = new CharacterSearchFilter() { Sort = _defaultSort };
        /// <summary>
        /// Choosing this sort leaves the sort key null in BuildQueryParams, and an unparseable sort
        /// value falls back to it in LoadQueryParams.
        /// </summary>
        private const CharacterSort _defaultSort = CharacterSort.StoredTimestampDesc;
        /// <summary>
        /// A copy of the filter from the last client-side load; LoadQueryParams compares against it
        /// to skip reloads when only unrelated parameters change. It stays null until a load runs
        /// on the client.
        /// </summary>
        private CharacterSearchFilter _previousSearchFilter;
        /// <summary>
        /// Loaded once per component instance; OnParametersSetAsync requests it only while it is
        /// still null.
        /// </summary>
        private CharactersSummary _summary;

        /// <summary>
        /// SVG path markup passed as AdornmentIcon to the name field and the numeric fields, whose
        /// click runs a search.
        /// </summary>
        private const string SearchIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

        /// <summary>
        /// Fixed order of the entries in the "Order By" dropdown; each entry shows its display
        /// name.
        /// </summary>
        private static readonly CharacterSort[] _sortOptions = new CharacterSort[]
        {
            CharacterSort.StoredTimestampDesc,
            CharacterSort.StoredTimestampAsc,
            CharacterSort.ViewsDesc,
            CharacterSort.ViewsAsc,
            CharacterSort.RefreshedTimestampDesc,
            CharacterSort.RefreshedTimestampAsc,
            CharacterSort.LastViewDesc,
            CharacterSort.LastViewAsc,
            CharacterSort.NameAsc,
            CharacterSort.NameDesc,
        };

        #region Rendering
        /// <summary>
        /// Emits non-indexed page metadata whose title includes the current page, then wraps
        /// everything else in a MudStack.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageMeta>(0);
            builder.AddAttribute(1, "Title", AppTitleBuilder.AdminPanelTitle("Characters", CurrentPage));
            builder.AddAttribute(2, "SeoIndex", false);
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderStackContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// The filters and the top pagination always render; then either a skeleton (sequences 4–7)
        /// or the count, table and bottom controls (8–16) appear. The two branches use separate
        /// sequence ranges so the renderer's diff never matches one branch's frames to the other's.
        /// </summary>
        private void RenderStackContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Class", "align-content-center align-stretch justify-center");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderFilters);
            builder.CloseComponent();

            builder.AddContent(3, RenderPaginationControls());

            if (IsLoading)
            {
                builder.OpenComponent<MudSkeleton>(4);
                builder.AddAttribute(5, "SkeletonType", SkeletonType.Rectangle);
                builder.AddAttribute(6, "Height", "750px");
                builder.AddAttribute(7, "Animation", Animation.Wave);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudItem>(8);
                builder.AddAttribute(9, "xs", 12);
                builder.AddAttribute(10, "Class", "align-center");
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(0);
                    item.AddAttribute(1, "Typo", Typo.h5);
                    item.AddAttribute(2, "ChildContent", (RenderFragment)(text =>
                    {
                        // Shows matches against everything stored, for example "37 Characters /
                        // 1200 Total Stored" when 37 rows match and the summary counts 1200.
                        text.AddContent(0, PaginatedResults.TotalCount);
                        text.AddContent(1, " Characters / ");
                        text.AddContent(2, _summary.StoredTotalCharactersCount);
                        text.AddContent(3, " Total Stored");
                    }));
                    item.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudSimpleTable>(12);
                builder.AddAttribute(13, "Hover", true);
                builder.AddAttribute(14, "ChildContent", (RenderFragment)RenderTable);
                builder.CloseComponent();

                builder.AddContent(15, RenderPaginationControls());
                builder.AddContent(16, RenderPageJumpControls());
            }
        }

        /// <summary>
        /// Each filter cell starts ten sequence numbers apart (0, 10 … 50) because RenderFilterItem
        /// uses start through start+4. On medium screens the widths 6+3+3 fill the first row and
        /// 4+4+4 the second.
        /// </summary>
        private void RenderFilters(RenderTreeBuilder builder)
        {
            RenderFilterItem(builder, 0, 6, field =>
            {
                field.OpenComponent<MudTextField<string>>(0);
                field.AddAttribute(1, "Margin", Margin.Dense);
                field.AddAttribute(2, "Variant", Variant.Outlined);
                field.AddAttribute(3, "Label", "Name");
                field.AddAttribute(4, "Placeholder", "*");
                field.AddAttribute(5, "Class", "main-page-background");
                field.AddAttribute(6, "Disabled", IsLoading);
                field.AddAttribute(7, "Clearable", true);
                field.AddAttribute(8, "MaxLength", 100);
                field.AddAttribute(9, "Adornment", Adornment.End);
                field.AddAttribute(10, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnFieldEnterPress));
                field.AddAttribute(11, "AdornmentIcon", SearchIcon);
                field.AddAttribute(12, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFieldButtonClick));
                field.AddAttribute(13, "Value", _searchFilter.Name);
                // Typing only updates the filter; the search runs on Enter or a click on the icon,
                // unlike regions and sort, which search right away.
                field.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchFilter.Name = value));
                field.CloseComponent();
            });

            RenderFilterItem(builder, 10, 3, field =>
            {
                field.OpenComponent<StalcraftRegionDropdown>(0);
                field.AddAttribute(1, "Label", "Regions");
                field.AddAttribute(2, "Value", _searchFilter.Regions);
                // OnRegionsChanged ignores a value equal to the current one and otherwise searches
                // from page 1.
                field.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<StalcraftRegion>(this, OnRegionsChanged));
                field.AddAttribute(4, "Placeholder", "All");
                field.AddAttribute(5, "Class", "main-page-background");
                field.AddAttribute(6, "Disabled", IsLoading);
                field.AddAttribute(7, "Variant", Variant.Outlined);
                field.AddAttribute(8, "MultiSelect", true);
                field.AddAttribute(9, "SelectAll", true);
                field.AddAttribute(10, "Clearable", true);
                field.CloseComponent();
            });

            RenderFilterItem(builder, 20, 3, field =>
            {
                field.OpenComponent<MudSelect<CharacterSort>>(0);
                field.AddAttribute(1, "Label", "Order By");
                field.AddAttribute(2, "Value", _searchFilter.Sort);
                // OnOrderByChanged keeps the current page instead of returning to page 1.
                field.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<CharacterSort>(this, OnOrderByChanged));
                field.AddAttribute(4, "Class", "main-page-background");
                field.AddAttribute(5, "Disabled", IsLoading);
                field.AddAttribute(6, "Variant", Variant.Outlined);
                field.AddAttribute(7, "MultiSelection", false);
                field.AddAttribute(8, "SelectAll", false);
                field.AddAttribute(9, "Margin", Margin.Dense);
                field.AddAttribute(10, "ChildContent", (RenderFragment)(options =>
                {
                    foreach (CharacterSort sort in _sortOptions)
                    {
                        options.OpenComponent<MudSelectItem<CharacterSort>>(0);
                        options.AddAttribute(1, "Value", sort);
                        // Each loop iteration has its own sort variable, so every item's fragment
                        // shows its own display name.
                        options.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, sort.GetDisplayName())));
                        options.CloseComponent();
                    }
                }));
                field.CloseComponent();
            });

            // The three minimum-change fields share one renderer; each passes a setter that writes
            // into its own filter property.
            RenderFilterItem(builder, 30, 4, field => RenderMinChangesField(field, "Min Faction Changes",
                _searchFilter.MinFactionChanges, value => _searchFilter.MinFactionChanges = value));
            RenderFilterItem(builder, 40, 4, field => RenderMinChangesField(field, "Min Clan Changes",
                _searchFilter.MinClanChanges, value => _searchFilter.MinClanChanges = value));
            RenderFilterItem(builder, 50, 4, field => RenderMinChangesField(field, "Min Name Changes",
                _searchFilter.MinNameChanges, value => _searchFilter.MinNameChanges = value));
        }

        /// <summary>
        /// Wraps content in a responsive grid item: full width on extra-small, half on small, md
        /// columns on medium. It uses sequence through sequence+4, so callers must space their
        /// starts at least five apart.
        /// </summary>
        private static void RenderFilterItem(RenderTreeBuilder builder, int sequence, int md, RenderFragment content)
        {
            builder.OpenComponent<MudItem>(sequence);
            builder.AddAttribute(sequence + 1, "xs", 12);
            builder.AddAttribute(sequence + 2, "sm", 6);
            builder.AddAttribute(sequence + 3, "md", md);
            builder.AddAttribute(sequence + 4, "ChildContent", content);
            builder.CloseComponent();
        }

        /// <summary>
        /// An integer field with a floor of 0. Value changes only update the filter through
        /// setValue; Enter or the icon click searches from page 1.
        /// </summary>
        private void RenderMinChangesField(RenderTreeBuilder builder, string label, int value, Action<int> setValue)
        {
            builder.OpenComponent<MudNumericField<int>>(0);
            builder.AddAttribute(1, "Clearable", true);
            builder.AddAttribute(2, "Label", label);
            builder.AddAttribute(3, "Disabled", IsLoading);
            builder.AddAttribute(4, "Variant", Variant.Outlined);
            builder.AddAttribute(5, "Margin", Margin.Dense);
            builder.AddAttribute(6, "Class", "main-page-background");
            builder.AddAttribute(7, "Adornment", Adornment.End);
            builder.AddAttribute(8, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnFieldEnterPress));
            builder.AddAttribute(9, "AdornmentIcon", SearchIcon);
            builder.AddAttribute(10, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnFieldButtonClick));
            builder.AddAttribute(11, "Min", 0);
            builder.AddAttribute(12, "FullWidth", true);
            builder.AddAttribute(13, "Value", value);
            builder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes one row per item on the current page. The sequence numbers are fixed per position
        /// inside the loop, so every row repeats the same numbers.
        /// </summary>
        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<thead><tr><th>Name</th><th>Region</th><th>Views Count</th><th>Last View Time</th>" +
                "<th>Refreshed Time</th><th>Stored Time</th><th>Factions</th><th>Clans</th><th>Names</th><th></th><th></th></tr></thead>");

            builder.OpenElement(1, "tbody");
            foreach (StoredCharacterInfo character in PaginatedResults.Items)
            {
                builder.OpenElement(2, "tr");

                builder.OpenElement(3, "td");
                builder.AddContent(4, character.Name);
                builder.CloseElement();

                builder.OpenElement(5, "td");
                builder.AddContent(6, character.Region.GetDisplayName());
                builder.CloseElement();

                builder.OpenElement(7, "td");
                builder.AddContent(8, character.TotalViews);
                builder.CloseElement();

                builder.OpenElement(9, "td");
                // A character that was never viewed shows "--" instead of a timestamp.
                // RenderTimestamp takes sequences 10–16, so the fallback uses 17.
                if (character.TotalViews > 0)
                    RenderTimestamp(builder, 10, character.LastViewTimestamp, TimestampFormat.RelativeMediumPrecision);
                else
                    builder.AddContent(17, "--");
                builder.CloseElement();

                builder.OpenElement(18, "td");
                // Takes sequences 19–25, which is why the next cell starts at 26.
                RenderTimestamp(builder, 19, character.RefreshedTimestamp, TimestampFormat.RelativeLowPrecision);
                builder.CloseElement();

                builder.OpenElement(26, "td");
                // Takes sequences 27–33, which is why the next cell starts at 34.
                RenderTimestamp(builder, 27, character.StoredTimestamp, TimestampFormat.RelativeMediumPrecision);
                builder.CloseElement();

                builder.OpenElement(34, "td");
                // Shows the history length minus one as the number of changes, so a faction
                // history of 3 entries shows 2. A null history shows 0.
                builder.AddContent(35, character.FactionHistory == null ? 0 : character.FactionHistory.Count() - 1);
                builder.CloseElement();

                builder.OpenElement(36, "td");
                builder.AddContent(37, character.ClanHistory == null ? 0 : character.ClanHistory.Count() - 1);
                builder.CloseElement();

                builder.OpenElement(38, "td");
                // Past names are counted as they are, without subtracting one, because each entry
                // is already a former name.
                builder.AddContent(39, character.PastNames == null ? 0 : character.PastNames.Count());
                builder.CloseElement();

                builder.OpenElement(40, "td");
                builder.OpenComponent<MudButton>(41);
                builder.AddAttribute(42, "Href", LinkBuilder.GetCharacterLink(character, false));
                builder.AddAttribute(43, "Variant", Variant.Outlined);
                builder.AddAttribute(44, "Color", Color.Primary);
                builder.AddAttribute(45, "ChildContent", (RenderFragment)(text => text.AddContent(0, "View")));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(46, "td");
                builder.OpenComponent<MudButton>(47);
                // The lambda captures this row's character, so each button resets the views of its
                // own row.
                builder.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResetViewsAsync(character)));
                builder.AddAttribute(49, "Variant", Variant.Text);
                builder.AddAttribute(50, "Color", Color.Error);
                builder.AddAttribute(51, "Disabled", IsLoading);
                builder.AddAttribute(52, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Reset Views")));
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a relative timestamp with a full date-time tooltip. It uses sequence through
        /// sequence+6, seven numbers, and callers leave that gap.
        /// </summary>
        private static void RenderTimestamp(RenderTreeBuilder builder, int sequence, DateTime timestamp, TimestampFormat format)
        {
            builder.OpenComponent<InlineTimestamp>(sequence);
            builder.AddAttribute(sequence + 1, "Timestamp", timestamp);
            builder.AddAttribute(sequence + 2, "DisableHighlight", true);
            builder.AddAttribute(sequence + 3, "DisablePadding", true);
            builder.AddAttribute(sequence + 4, "Format", format);
            builder.AddAttribute(sequence + 5, "EnableTooltip", true);
            builder.AddAttribute(sequence + 6, "TooltipFormat", TimestampFormat.FullDateTime);
            builder.CloseComponent();
        }
        #endregion

        /// <summary>
        /// Runs on every parameter change, including navigation that only changes the query string.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                ToggleLoading(true);

                // The summary loads only the first time, and both tasks run at the same time.
                Task summaryTask = _summary is null ? LoadSummaryAsync() : Task.CompletedTask;
                // LoadQueryParams is placed before the || so it always runs and refreshes the
                // filter from the query, even when the page number alone would trigger the load.
                Task charactersTask = LoadQueryParams() || HasPageChanged ? LoadStoredCharactersAsync(RequestedPageNumber) : Task.CompletedTask;
                await Task.WhenAll(summaryTask, charactersTask);
            }
            finally
            {
                // After a failed or skipped load this sets an empty result, so IsLoading can
                // become false and the page shows an empty table instead of a skeleton forever.
                PaginatedResults ??= PaginatedResults<StoredCharacterInfo>.Empty();
                await base.OnParametersSetAsync();
                
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// Fetches the overall counts used in the "Total Stored" heading.
        /// </summary>
        private async Task LoadSummaryAsync()
        {
            _summary = await CharacterProvider.GetSummaryAsync();
        }

        /// <summary>
        /// Does not load data itself. It passes the current filter as query parameters to
        /// NavigateToPage, and the load happens when OnParametersSetAsync sees the new values.
        /// </summary>
        private void PerformSearch(int page)
        {
            NavigateToPage(page, BuildQueryParams());
            ToggleLoading(false);
        }

        /// <summary>
        /// Derives Skip from the requested page and the filter's Limit, then fetches that page. The
        /// snapshot and the debug logs happen only when rendering on the client, so server
        /// rendering never records a previous filter.
        /// </summary>
        private async Task LoadStoredCharactersAsync(int page)
        {
            if (RenderLocation.IsClient)
                Log.LogDebug("Requesting stored characters from the server");

            ToggleLoading(true);
            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(page, _searchFilter.Limit);
            try
            {
                PaginatedResults = await CharacterProvider.FindStoredCharactersAsync(_searchFilter);

                if (RenderLocation.IsClient)
                {
                    // Cloned rather than stored by reference, because _searchFilter keeps being
                    // mutated by the inputs and the comparison would always find them equal.
                    _previousSearchFilter = (CharacterSearchFilter)_searchFilter.Clone();
                    Log.LogDebug("{Count} stored characters received from the server", PaginatedResults.Count);
                }
            }
            finally
            {
                // Clears the loading flag even if the provider throws, so the inputs become usable
                // again.
                ToggleLoading(false);
            }
        }

        /// <summary>
        /// Key releases other than Enter are ignored; Enter starts a new search from page 1.
        /// </summary>
        private void OnFieldEnterPress(KeyboardEventArgs e)
        {
            if (e.IsEnter() == false)
                return;

            PerformSearch(1);
        }

        /// <summary>
        /// A click on the search icon of any field also restarts at page 1.
        /// </summary>
        private void OnFieldButtonClick()
        {
            PerformSearch(1);
        }

        /// <summary>
        /// Opens the confirmation dialog with the character's current view count and last view
        /// time. Escape closes it, and no close button is shown.
        /// </summary>
        private async Task ResetViewsAsync(StoredCharacterInfo character)
        {
            DialogOptions options = new DialogOptions()
            {
                CloseButton = false,
                CloseOnEscapeKey = true,
            };

            // show confirmation window
            DialogResult result = await Dialogs.Show<ResetCharacterViewsDialog>(
                "Reset Character's views?",
                ResetCharacterViewsDialog.BuildParameters(character, character.TotalViews, character.LastViewTimestamp), 
                options)
                .Result;

            // perform reset if confirmed
            if (result.Canceled == false && result.Data is bool confirm && confirm)
            {
                // Loading is turned on before the reset and cleared by LoadStoredCharactersAsync's
                // finally block once the current page is fetched again with the same filter.
                ToggleLoading(true);
                await ViewsProvider.ResetViewsAsync(character.ID);
                await LoadStoredCharactersAsync(CurrentPage);
            }
        }

        /// <summary>
        /// Equal values are ignored to avoid a redundant navigation; a real change restarts at page
        /// 1, because the result set shrinks or grows.
        /// </summary>
        private void OnRegionsChanged(StalcraftRegion regions)
        {
            if (regions == _searchFilter.Regions)
                return;
            _searchFilter.Regions = regions;
            PerformSearch(1);
        }

        /// <summary>
        /// An unchanged sort does nothing; a new sort reorders the same set, so the current page is
        /// kept.
        /// </summary>
        private void OnOrderByChanged(CharacterSort sort)
        {
            if (sort == _searchFilter.Sort)
                return;
            _searchFilter.Sort = sort;
            PerformSearch(CurrentPage);
        }

        /// <summary>
        /// Copies every query value into the filter and returns true when the result differs from
        /// the last client snapshot. A missing or unparseable sort becomes the default, and
        /// unparseable regions become StalcraftRegion.Unknown.
        /// </summary>
        private bool LoadQueryParams()
        {
            _searchFilter.Skip = PaginationHelper.CalculateSkipOffset(RequestedPageNumber, ItemsPerPage);
            _searchFilter.Limit = ItemsPerPage;

            _searchFilter.Sort = CharacterSortExtensions.TryParseQueryStringValue(QuerySort, out CharacterSort sort) ? sort : _defaultSort;
            _searchFilter.Name = QueryName;
            _searchFilter.Regions = StalcraftRegionExtensions.TryParseQueryStringValue(QueryRegions, out StalcraftRegion regions) ? regions : StalcraftRegion.Unknown;
            _searchFilter.MinFactionChanges = QueryMinFactionChanges;
            _searchFilter.MinClanChanges = QueryMinClanChanges;
            _searchFilter.MinNameChanges = QueryMinNameChanges;

            return _searchFilter.Equals(_previousSearchFilter) == false;
        }

        /// <summary>
        /// Builds the navigation query from the filter, with case-insensitive keys. Defaults map to
        /// null: min counts of 0 or less, the default sort, and regions when no region filtering is
        /// active. For example, sort NameAsc with MinClanChanges 2 gives values only for sort and
        /// clanChanges.
        /// </summary>
        public Dictionary<string, object> BuildQueryParams() => new Dictionary<string, object>(6, StringComparer.OrdinalIgnoreCase)
        {
            [QueryParams.Name] = _searchFilter.Name,
            [QueryParams.Regions] = _searchFilter.IsFilteringRegions ? _searchFilter.Regions.ToQueryStringValue() : null,
            [QueryParams.MinFactionChanges] = _searchFilter.MinFactionChanges <= 0 ? null : _searchFilter.MinFactionChanges,
            [QueryParams.MinClanChanges] = _searchFilter.MinClanChanges <= 0 ? null : _searchFilter.MinClanChanges,
            [QueryParams.MinNameChanges] = _searchFilter.MinNameChanges <= 0 ? null : _searchFilter.MinNameChanges,
            [QueryParams.Sort] = _searchFilter.Sort == _defaultSort ? null : _searchFilter.Sort.ToQueryStringValue(),
        };

        /// <summary>
        /// The query keys shared by the SupplyParameterFromQuery attributes and BuildQueryParams,
        /// so reading and writing the URL use the same names.
        /// </summary>
        private static class QueryParams
        {
            public const string Name = "name";
            public const string Regions = "region";
            public const string Sort = "sort";
            public const string MinNameChanges = "nameChanges";
            public const string MinFactionChanges = "factionChanges";
            public const string MinClanChanges = "clanChanges";
        }
    }
}
