/*
 * Renders a leaderboard of Stalcraft characters for one category and a set of server regions, both
 * read from the URL: the category from the route segment and the regions from the "region" query
 * value. OnParametersSetAsync parses them with LoadQueryParams. If either is missing or invalid,
 * it picks the default category and the user's preferred regions and redirects to a complete URL.
 * Otherwise it fetches and numbers entries whenever they differ from the last load. The category
 * select and region dropdown change the URL rather than loading data themselves. PersistAsync
 * saves state during prerendering for OnInitializedAsync to restore on the client.
 */
#pragma warning disable IDE1006 // Naming Styles

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Characters;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Components.Common.Meta;
using QuareRix.StalcraftClan.UI.Components.Meta;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;
using QuareRix.StalcraftClan.Utilities.Sitemap;

namespace QuareRix.StalcraftClan.UI.Pages.Characters
{
    /// <summary>
    /// Each leaderboard category URL gets its own sitemap entry refreshed daily; the killstreak
    /// board has a slightly lower priority than the other three.
    /// </summary>
    [Sitemap("/characters/leaderboard/top-kills", SitemapChangeFrequency.Daily, Priority = 0.8f)]
    [Sitemap("/characters/leaderboard/top-killstreak", SitemapChangeFrequency.Daily, Priority = 0.7f)]
    [Sitemap("/characters/leaderboard/top-deliveries", SitemapChangeFrequency.Daily, Priority = 0.8f)]
    [Sitemap("/characters/leaderboard/top-whales", SitemapChangeFrequency.Daily, Priority = 0.8f)]
    [Route("/characters/leaderboard/{requestedLeaderboardCategory?}")]
    public class CharacterLeaderboardPage : PageBase
    {
        /// <summary>
        /// Holds the query parameter names shared by SupplyParameterFromQuery, BuildQueryParams and
        /// GetCanonicalUrl, so all three read and write the same key.
        /// </summary>
        private static class QueryParams
        {
            public const string Regions = "region";
        }

        /// <summary>
        /// SVG markup passed as the icon argument of the breadcrumb items built in
        /// BuildBreadcrumbs.
        /// </summary>
        private const string HomeIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>";
        private const string CharactersIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><circle cx=\"10\" cy=\"8\" r=\"4\"/><path d=\"M10.35,14.01C7.62,13.91,2,15.27,2,18v2h9.54C9.07,17.24,10.31,14.11,10.35,14.01z\"/><path d=\"M19.43,18.02C19.79,17.43,20,16.74,20,16c0-2.21-1.79-4-4-4s-4,1.79-4,4c0,2.21,1.79,4,4,4c0.74,0,1.43-0.22,2.02-0.57 L20.59,22L22,20.59L19.43,18.02z M16,18c-1.1,0-2-0.9-2-2c0-1.1,0.9-2,2-2s2,0.9,2,2C18,17.1,17.1,18,16,18z\"/></g></g>";
        private const string LeaderboardIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M7.5,21H2V9h5.5V21z M14.75,3h-5.5v18h5.5V3z M22,11h-5.5v10H22V11z\"/></g>";

        [Inject]
        private ICharacterStatDefinitionProvider StatProvider { get; set; }
        [Inject]
        private ICharacterLeaderboardProvider Provider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Raw category ID from the route; LoadQueryParams turns it into a category, and an unknown
        /// or absent ID leaves the category unset, which triggers the redirect.
        /// </summary>
        [Parameter]
        public string RequestedLeaderboardCategory { get; init; }

        /// <summary>
        /// Raw region value from the query string; LoadQueryParams parses it, and an absent or
        /// unparsable value leaves the regions unset.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = QueryParams.Regions)]
        public string QueryRegions { get; init; }

        /// <summary>
        /// Fallback used both when the URL names no valid category and when the select reports an
        /// unsupported one.
        /// </summary>
        private static readonly CharacterLeaderboardCategory _defaultCategory = CharacterLeaderboardCategory.TopKills;
        /// <summary>
        /// LoadQueryParams overwrites this on every parameter set, so the initializer only matters
        /// before the first call.
        /// </summary>
        private CharacterLeaderboardCategory _category = CharacterLeaderboardCategory.TopKills;

        /// <summary>
        /// Cached breadcrumb list; LoadLeaderboardAsync clears it so the last crumb is rebuilt with
        /// the newly loaded category's name and URL.
        /// </summary>
        private List<BreadcrumbItem> _breadcrumbs = null;
        /// <summary>
        /// Category and regions of the most recent load; LoadQueryParams compares the URL values
        /// against these to decide whether a new fetch is needed.
        /// </summary>
        private CharacterLeaderboardCategory _previousCategory = default;

        /// <summary>
        /// Region flags currently selected; default means none, which BuildRenderTree and
        /// OnParametersSetAsync treat as not yet resolved.
        /// </summary>
        private StalcraftRegion _regions = default;
        private StalcraftRegion _previousRegions = default;

        /// <summary>
        /// Leaderboard rows keyed by their assigned position number, which the first table column
        /// prints; null until the first load or the finally block in OnParametersSetAsync sets it.
        /// </summary>
        private IReadOnlyDictionary<int, LeaderboardCharacterInfo> _entries = null;

        /// <summary>
        /// Column header and cell label for the stat column, and a per-row renderer for that stat's
        /// value; both depend on the current category and are rebuilt together.
        /// </summary>
        private string _statLabel = null;
        private RenderFragment<LeaderboardCharacterInfo> _statRenderer = null;

        /// <summary>
        /// True while a load is in progress or before any entries exist; it disables both selectors
        /// and puts the table into its loading state.
        /// </summary>
        private bool IsLoading => Loading || _entries == null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page metadata is built from the same fields as the body, so title, description and
            // canonical URL follow the current category and regions.
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.LeaderboardsTitle(_category.DisplayName, _regions, true));
            builder.AddComponentParameter(2, "Description", BuildPageDescription());
            builder.AddComponentParameter(3, "OverrideCanonical", GetCanonicalUrl());
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(metaBuilder =>
            {
                metaBuilder.OpenComponent<BreadcrumbsStructuredData>(5);
                // BuildBreadcrumbs returns the cached list, so the structured data and the visible
                // MudBreadcrumbs below share one instance per load.
                metaBuilder.AddComponentParameter(6, "Items", (IEnumerable<BreadcrumbItem>)BuildBreadcrumbs());
                metaBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(8, "<h1 class=\"text-align-center\">Stalcraft Player Leaderboard</h1>\n");

            builder.OpenComponent<MudBreadcrumbs>(9);
            builder.AddComponentParameter(10, "Items", BuildBreadcrumbs());
            builder.CloseComponent();

            // An unset category or region set means OnParametersSetAsync has started a redirect,
            // so only a progress bar is shown and the controls never render with incomplete state.
            if (_category == default || _regions == default)
            {
                builder.OpenComponent<HidingProgressLinear>(11);
                builder.AddComponentParameter(12, "Color", Color.Primary);
                builder.AddComponentParameter(13, "Indeterminate", true);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudGrid>(14);
            builder.AddComponentParameter(15, "Justify", Justify.Center);
            builder.AddComponentParameter(16, "Spacing", 1);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // category selection
                gridBuilder.OpenComponent<MudItem>(18);
                gridBuilder.AddComponentParameter(19, "xs", 12);
                gridBuilder.AddComponentParameter(20, "sm", 7);
                gridBuilder.AddComponentParameter(21, "md", 8);
                gridBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(categoryItemBuilder =>
                {
                    categoryItemBuilder.OpenComponent<MudSelect<CharacterLeaderboardCategory>>(23);
                    categoryItemBuilder.AddComponentParameter(24, "Label", "Category");
                    categoryItemBuilder.AddComponentParameter(25, "Disabled", IsLoading);
                    categoryItemBuilder.AddComponentParameter(26, "Variant", Variant.Outlined);
                    categoryItemBuilder.AddComponentParameter(27, "Margin", Margin.Dense);
                    categoryItemBuilder.AddComponentParameter(28, "Class", "main-page-background");
                    categoryItemBuilder.AddComponentParameter(29, "Value", _category);
                    // Selecting a category does not load data here; OnLeaderboardCategorySelected
                    // navigates to the new route and the reload happens in OnParametersSetAsync.
                    categoryItemBuilder.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<CharacterLeaderboardCategory>(this, OnLeaderboardCategorySelected));
                    categoryItemBuilder.AddComponentParameter(31, "ToStringFunc", (Func<CharacterLeaderboardCategory, string>)(category => category.DisplayName));
                    categoryItemBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(selectBuilder =>
                    {
                        // Each known category becomes one option, displayed through the
                        // ToStringFunc above as its DisplayName.
                        foreach (CharacterLeaderboardCategory category in CharacterLeaderboardCategory.GetAll())
                        {
                            selectBuilder.OpenComponent<MudSelectItem<CharacterLeaderboardCategory>>(33);
                            selectBuilder.AddComponentParameter(34, "Value", category);
                            selectBuilder.CloseComponent();
                        }
                    }));
                    categoryItemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                // region selection
                gridBuilder.OpenComponent<MudItem>(36);
                gridBuilder.AddComponentParameter(37, "xs", 12);
                gridBuilder.AddComponentParameter(38, "sm", 5);
                gridBuilder.AddComponentParameter(39, "md", 4);
                gridBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(regionItemBuilder =>
                {
                    regionItemBuilder.OpenComponent<StalcraftRegionDropdown>(41);
                    regionItemBuilder.AddComponentParameter(42, "Value", _regions);
                    // The region handler stores the preference and rewrites the query string,
                    // which leads back into OnParametersSetAsync for the actual reload.
                    regionItemBuilder.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<StalcraftRegion>(this, OnRegionsSelectedAsync));
                    regionItemBuilder.AddComponentParameter(44, "Label", "Server Region");
                    regionItemBuilder.AddComponentParameter(45, "Placeholder", "All");
                    regionItemBuilder.AddComponentParameter(46, "AllSelectedText", "All");
                    regionItemBuilder.AddComponentParameter(47, "Class", "main-page-background");
                    regionItemBuilder.AddComponentParameter(48, "Disabled", IsLoading);
                    regionItemBuilder.AddComponentParameter(49, "MultiSelect", true);
                    regionItemBuilder.AddComponentParameter(50, "SelectAll", true);
                    regionItemBuilder.AddComponentParameter(51, "Variant", Variant.Outlined);
                    regionItemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                // leaderboard table
                gridBuilder.OpenComponent<MudItem>(53);
                gridBuilder.AddComponentParameter(54, "xs", 12);
                gridBuilder.AddAttribute(55, "ChildContent", (RenderFragment)(tableItemBuilder =>
                {
                    tableItemBuilder.OpenComponent<MudPaper>(56);
                    tableItemBuilder.AddComponentParameter(57, "Elevation", 2);
                    tableItemBuilder.AddComponentParameter(58, "Class", "w-100");
                    tableItemBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(paperBuilder =>
                    {
                        paperBuilder.OpenComponent<MudTable<KeyValuePair<int, LeaderboardCharacterInfo>>>(60);
                        // The dictionary is passed as a sequence of key/value pairs, so each row
                        // receives its position number as Key and the character as Value.
                        paperBuilder.AddComponentParameter(61, "Items", _entries);
                        paperBuilder.AddComponentParameter(62, "Hover", true);
                        paperBuilder.AddComponentParameter(63, "Loading", IsLoading);
                        paperBuilder.AddComponentParameter(64, "LoadingProgressColor", Color.Primary);
                        paperBuilder.AddComponentParameter(65, "Dense", true);
                        paperBuilder.AddComponentParameter(66, "Bordered", false);
                        paperBuilder.AddComponentParameter(67, "Striped", true);
                        paperBuilder.AddComponentParameter(68, "Virtualize", true);
                        paperBuilder.AddComponentParameter(69, "Breakpoint", Breakpoint.Xs);
                        paperBuilder.AddComponentParameter(70, "HorizontalScrollbar", false);
                        paperBuilder.AddComponentParameter(71, "Class", "justify-cells-start");
                        paperBuilder.AddComponentParameter(72, "Elevation", 0);
                        paperBuilder.AddComponentParameter(73, "ColGroup", (RenderFragment)(colBuilder =>
                        {
                            // The position column is fixed at 50px, and the player and stat
                            // columns share the remaining width.
                            colBuilder.AddMarkupContent(74, "<col style=\"width: 50px;\">\n<col>\n<col>");
                        }));
                        paperBuilder.AddComponentParameter(75, "HeaderContent", (RenderFragment)(headerBuilder =>
                        {
                            headerBuilder.OpenComponent<MudTh>(76);
                            headerBuilder.AddAttribute(77, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(78, "#")));
                            headerBuilder.CloseComponent();
                            headerBuilder.OpenComponent<MudTh>(80);
                            headerBuilder.AddAttribute(81, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(82, "Player")));
                            headerBuilder.CloseComponent();
                            headerBuilder.OpenComponent<MudTh>(84);
                            // The stat header shows the label resolved by UpdateStatLabelAsync, or
                            // the category's display name if no stat definition was found.
                            headerBuilder.AddAttribute(85, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(86, _statLabel)));
                            headerBuilder.CloseComponent();
                        }));
                        paperBuilder.AddComponentParameter(87, "RowTemplate", (RenderFragment<KeyValuePair<int, LeaderboardCharacterInfo>>)(context => rowBuilder =>
                        {
                            rowBuilder.OpenComponent<MudTd>(88);
                            rowBuilder.AddComponentParameter(89, "DataLabel", "#");
                            rowBuilder.AddAttribute(90, "ChildContent", (RenderFragment)(cellBuilder =>
                            {
                                // Prints the assigned position followed by a dot; for example, key
                                // 3 shows as "3.".
                                cellBuilder.AddContent(91, context.Key);
                                cellBuilder.AddContent(92, ".");
                            }));
                            rowBuilder.CloseComponent();

                            rowBuilder.OpenComponent<MudTd>(94);
                            rowBuilder.AddComponentParameter(95, "DataLabel", "Player");
                            rowBuilder.AddComponentParameter(96, "Class", "cursor-pointer");
                            // The click handler sits on the player cell, not the whole row, and
                            // opens that character's page through OnCharacterClick.
                            rowBuilder.AddComponentParameter(97, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => OnCharacterClick(context.Value)));
                            rowBuilder.AddAttribute(98, "ChildContent", (RenderFragment)(cellBuilder =>
                            {
                                cellBuilder.OpenComponent<MudStack>(99);
                                cellBuilder.AddComponentParameter(100, "Row", true);
                                cellBuilder.AddComponentParameter(101, "Spacing", 3);
                                cellBuilder.AddComponentParameter(102, "Class", "flex-nowrap align-center align-content-center user-character-item");
                                cellBuilder.AddAttribute(103, "ChildContent", (RenderFragment)(stackBuilder =>
                                {
                                    stackBuilder.OpenComponent<StalcraftRegionChip>(104);
                                    stackBuilder.AddComponentParameter(105, "Region", context.Value.Region);
                                    stackBuilder.AddComponentParameter(106, "Size", Size.Small);
                                    stackBuilder.CloseComponent();

                                    stackBuilder.OpenComponent<StalcraftFactionText>(108);
                                    stackBuilder.AddComponentParameter(109, "Typo", Typo.body1);
                                    stackBuilder.AddComponentParameter(110, "Faction", context.Value.Faction);
                                    stackBuilder.AddComponentParameter(111, "ShowFactionLogo", true);
                                    stackBuilder.AddComponentParameter(112, "UseFactionColor", false);
                                    stackBuilder.AddComponentParameter(113, "Class", "user-character-name text-truncate");
                                    stackBuilder.AddComponentParameter(114, "LogoClass", "mr-3");
                                    stackBuilder.AddAttribute(115, "ChildContent", (RenderFragment)(nameBuilder => nameBuilder.AddContent(116, context.Value.Name)));
                                    stackBuilder.CloseComponent();
                                }));
                                cellBuilder.CloseComponent();
                            }));
                            rowBuilder.CloseComponent();

                            rowBuilder.OpenComponent<MudTd>(118);
                            rowBuilder.AddComponentParameter(119, "DataLabel", _statLabel);
                            // Delegates to the renderer built by UpdateStatRenderer, so the value
                            // shown depends on the category that was current when that renderer
                            // was built.
                            rowBuilder.AddAttribute(120, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(121, _statRenderer(context.Value))));
                            rowBuilder.CloseComponent();
                        }));
                        paperBuilder.CloseComponent();

                        // While there are no rows (before loading, or after an empty or failed
                        // fetch), a tall placeholder is drawn under the table so the layout keeps
                        // its height.
                        if (_entries == null || !_entries.Any())
                        {
                            paperBuilder.OpenComponent<MudSkeleton>(122);
                            paperBuilder.AddComponentParameter(123, "SkeletonType", SkeletonType.Rectangle);
                            paperBuilder.AddComponentParameter(124, "Height", "1000px");
                            paperBuilder.AddComponentParameter(125, "Width", "100%");
                            paperBuilder.AddComponentParameter(126, "Animation", Animation.Wave);
                            paperBuilder.AddComponentParameter(127, "Class", "ma-0");
                            paperBuilder.CloseComponent();
                        }
                    }));
                    tableItemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                // data delay notice
                gridBuilder.OpenComponent<MudItem>(129);
                gridBuilder.AddComponentParameter(130, "xs", 12);
                gridBuilder.AddComponentParameter(131, "Class", "d-flex flex-row justify-center text-align-center pt-0");
                gridBuilder.AddAttribute(132, "ChildContent", (RenderFragment)(noticeItemBuilder =>
                {
                    noticeItemBuilder.OpenComponent<MudText>(133);
                    noticeItemBuilder.AddComponentParameter(134, "Typo", Typo.caption);
                    noticeItemBuilder.AddAttribute(135, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(136, "Data updated with a delay - ");
                        textBuilder.OpenComponent<MudLink>(137);
                        // Navigates to the FAQ anchor that explains the data delay.
                        textBuilder.AddComponentParameter(138, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => NavigateTo("/faq#player-leaderboard", false)));
                        textBuilder.AddComponentParameter(139, "Typo", Typo.inherit);
                        textBuilder.AddAttribute(140, "ChildContent", (RenderFragment)(linkBuilder => linkBuilder.AddContent(141, "FAQ")));
                        textBuilder.CloseComponent();
                    }));
                    noticeItemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Only on the client is there state persisted by a prerender; restoring it lets the
            // first client render show the same data the server sent.
            if (RenderLocation.IsClient)
            {
                if (this.TryGetItem(nameof(_regions), out StalcraftRegion regions))
                    _regions = regions;
                if (this.TryGetItem(nameof(_category), out string categoryID))
                {
                    // The category is persisted as its ID string and looked up again here; the
                    // stat renderer is a delegate and cannot be persisted, so it is rebuilt from
                    // the restored category.
                    _category = CharacterLeaderboardCategory.FindByID(categoryID);
                    UpdateStatRenderer();
                }
                if (this.TryGetItem(nameof(_entries), out IReadOnlyDictionary<int, LeaderboardCharacterInfo> entries))
                    _entries = entries;
                if (this.TryGetItem(nameof(_statLabel), out string statLabel))
                    _statLabel = statLabel;
            }
            await base.OnInitializedAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Parsing runs on every parameter set, so the fields always reflect the current
                // URL even when no reload follows.
                bool queryChanged = LoadQueryParams();
                // Either value missing means the URL is incomplete; the page fills in defaults and
                // navigates to a complete URL instead of loading.
                if (_category == default || _regions == default)
                {
                    // The chosen category is kept in a local rather than _category, so _category
                    // stays unset and BuildRenderTree keeps showing only the progress bar until
                    // the new route arrives.
                    CharacterLeaderboardCategory category = (_category == default ? _defaultCategory : _category);
                    // Regions come from the stored client preference when the query has none;
                    // BuildQueryParams then writes them into the redirect URL.
                    _regions = (_regions == default ? await RegionPreferencesProvider.GetPreferredMultipleRegionsAsync() : _regions);
                    NavigateToLeaderboardCategory(category);
                    return;
                }

                // Skips the fetch when only unrelated parameters changed, so the same category and
                // regions are not requested twice on the client.
                if (queryChanged)
                {
                    // The renderer and label are updated after the load and before loading is
                    // switched off, so the table never shows new rows with the previous category's
                    // stat.
                    ToggleLoading(true);
                    await LoadLeaderboardAsync();
                    UpdateStatRenderer();
                    await UpdateStatLabelAsync(_category);
                    ToggleLoading(false);
                }
            }
            finally
            {
                // in case of failure or transition, ensure that at least empty leaderboard is shown
                _entries ??= new Dictionary<int, LeaderboardCharacterInfo>();
                await base.OnParametersSetAsync();
            }
        }

        // loads characters as raw list, then sorts by stats
        private async Task LoadLeaderboardAsync()
        {
            // The previous values are recorded before the fetch, so LoadQueryParams will not treat
            // the same URL as new, even if the fetch throws.
            _previousCategory = _category;
            _previousRegions = _regions;

            _breadcrumbs = null;

            // The provider returns unordered characters for the category and region flags; the
            // category then orders them and assigns the position numbers used as dictionary keys.
            IEnumerable<LeaderboardCharacterInfo> characters = await Provider.GetAsync(_category, _regions);
            _entries = _category.SortAndAssignNumbers(characters);
        }

        // returns true if query parameters changed, and different data needs to be shown
        private bool LoadQueryParams()
        {
            // An absent or unparsable region value yields default rather than keeping the previous
            // selection, so a bad query always goes through the redirect path.
            _regions = StalcraftRegionExtensions.TryParseQueryStringValue(QueryRegions, true, out StalcraftRegion region)
                ? region
                : default;
            _category = (CharacterLeaderboardCategory.TryFindByID(RequestedLeaderboardCategory, out CharacterLeaderboardCategory category)
                ? category
                : default);

            // On the server this is always true, so prerendering always fetches. On the client,
            // the previous fields start at default, so the first parameter set also counts as a
            // change, and later ones only if category or regions differ from the last load.
            return RenderLocation.IsServer
                || _regions != _previousRegions
                || _category != _previousCategory;
        }

        private async Task UpdateStatLabelAsync(CharacterLeaderboardCategory category)
        {
            // Uses the stat's English name when a definition exists; a null definition falls back
            // to the category's display name.
            CharacterStatDefinition stat = await StatProvider.GetStatDefinitionAsync(category.RelatedStatID);
            _statLabel = stat?.GetName("en") ?? category.DisplayName;
        }

        private void UpdateStatRenderer()
        {
            // The selector is resolved once per category; each row only invokes it on that
            // character's latest tracked stats.
            Func<LeaderboardCharacterInfo.TrackedStats, object> valueSelector = CharacterLeaderboardCategory.GetValueSelector(_category.ID);
            _statRenderer = (LeaderboardCharacterInfo character) =>
            {
                // The value is read when the row fragment is created, and the returned fragment
                // only hands it to CharacterStatValue together with the category's stat ID.
                object statValue = valueSelector.Invoke(character.LatestStats);
                return (RenderTreeBuilder statBuilder) =>
                {
                    statBuilder.OpenComponent<CharacterStatValue>(142);
                    statBuilder.AddComponentParameter(143, "StatID", _category.RelatedStatID);
                    statBuilder.AddComponentParameter(144, "Value", statValue);
                    statBuilder.CloseComponent();
                };
            };
        }

        /// <summary>
        /// The route carries the category and the query carries the current regions, so the target
        /// URL has both values and does not redirect again.
        /// </summary>
        private void NavigateToLeaderboardCategory(CharacterLeaderboardCategory type)
            => NavigateTo($"/characters/leaderboard/{type.ID}", BuildQueryParams());

        // forced to be async by <StalcraftRegionDropdown>, otherwise it won't refresh selected items
        private async Task OnRegionsSelectedAsync(StalcraftRegion regions)
        {
            // An empty selection is treated as all regions (All), so _regions never becomes
            // default from the dropdown, which would otherwise trigger the redirect path in
            // OnParametersSetAsync.
            if (regions == default)
                regions = StalcraftRegion.All;
            // Reselecting the same regions does nothing, which avoids a redundant preference write
            // and URL update.
            if (_regions == regions)
                return;
            
            // The selection is saved as the preferred regions that OnParametersSetAsync uses for
            // later visits without a region query.
            await RegionPreferencesProvider.UpdateLastSelectedMultipleRegionsAsync(regions);
            _regions = regions;

            // Changing the query updates QueryRegions; the next OnParametersSetAsync sees regions
            // that differ from the last load and fetches again.
            UpdateQueryParameters(BuildQueryParams());
        }

        private void OnLeaderboardCategorySelected(CharacterLeaderboardCategory category)
        {
            // An unsupported category from the select is replaced with the default one before
            // comparing, so it can still cause navigation.
            if (!CharacterLeaderboardCategory.IsSupported(category.ID))
                category = _defaultCategory;
            
            // Selecting the current category again returns without navigating.
            if (_category == category)
                return;
            NavigateToLeaderboardCategory(category);
        }

        private void OnCharacterClick(ICharacterReference character)
        {
            NavigateTo(LinkBuilder.GetCharacterLink(character), false);
        }

        /// <summary>
        /// One case-insensitive entry holding the current regions in query string form; it is used
        /// both for category navigation and for region-only query updates.
        /// </summary>
        public Dictionary<string, object> BuildQueryParams()
            => new Dictionary<string, object>(1, StringComparer.OrdinalIgnoreCase)
            {
                { QueryParams.Regions, _regions.ToQueryStringValue() }
            };

        private List<BreadcrumbItem> BuildBreadcrumbs()
        {
            // The list is built once per load from the current category; later calls return the
            // cached list until LoadLeaderboardAsync clears it.
            _breadcrumbs ??= new List<BreadcrumbItem>()
            {
                new BreadcrumbItem("Home", "/", icon: HomeIcon),
                new BreadcrumbItem("Characters", "/characters", icon: CharactersIcon),
                new BreadcrumbItem("Leaderboard - " + _category.DisplayName, GetCanonicalUrl(), disabled: true, icon: LeaderboardIcon),
            };
            return _breadcrumbs;
        }

        private string GetCanonicalUrl()
        {
            // The path is replaced with the leaderboard route for the current category. The
            // regions query is added only when regions are set, so one category with the same
            // regions always yields the same URL whatever other query values are present.
            UriBuilder builder = new(Navigation.ToAbsoluteUri(Navigation.BaseUri));
            builder.Path = $"characters/leaderboard/{_category.ID}";
            if (_regions != default)
                builder.Query = "?" + $"{QueryParams.Regions}={_regions.ToQueryStringValue()}";
            return builder.ToString();
        }

        private string BuildPageDescription()
        {
            // Counts the loaded rows, with zero when nothing has loaded yet.
            int count = _entries?.Count() ?? 0;
            // A count of zero interpolates null, so the number is omitted. For example, 100 rows
            // in a two-region selection give "Check the top 100 players in '…' category on
            // Stalcraft A + B!", where the region names are joined with " + ".
            return $"Check the top {(count > 0 ? count : null)} players in '{_category.DisplayName}' category on Stalcraft {string.Join(" + ", _regions.GetSetFlagsValues())}!";
        }

        protected override Task PersistAsync()
        {
            // Keys are the field names, matching the TryGetItem calls in OnInitializedAsync; the
            // category is stored as its ID and restored with FindByID.
            this.PersistItem(nameof(_entries), _entries);
            this.PersistItem(nameof(_regions), _regions);
            this.PersistItem(nameof(_category), _category.ID);
            this.PersistItem(nameof(_statLabel), _statLabel);
            return Task.CompletedTask;
        }
    }
}
