/*
 * Renders the character search page: a search form with a region picker, a leaderboard button, and
 * two character link lists (most popular and recently viewed), followed by a note that the tables
 * update with a delay. On initialization, the region and the popular-character data come from
 * saved state under fixed keys when present. Otherwise they are fetched from the region
 * preferences and the popular-character provider. PersistAsync saves both values under those same
 * keys. OnParametersSetAsync then replaces missing data with an empty set and switches loading
 * off. During each render, the selected period decides which popular list the first list receives.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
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
    [Sitemap(SitemapChangeFrequency.Daily, Priority = 0.8f)]
    [Route("/characters")]
    public class SearchCharacterPage : PageBase
    {
        /// <summary>
        /// Periods offered in the popularity selector. Each one maps to a label in PeriodToString
        /// and to one list of PopularCharactersInfo in GetMostPopularForPeriod.
        /// </summary>
        private enum MostPopularPeriod
        {
            AllTime = 0,
            Month = 1,
            Week = 2
        }

        /// <summary>
        /// Shared by every instance of the page and emitted as breadcrumb structured data. The
        /// third constructor argument marks the current page's entry as disabled, so only Home
        /// behaves as a link.
        /// </summary>
        private static readonly List<BreadcrumbItem> _breadcrumbs = new()
        {
            new BreadcrumbItem("Home", "/", false, Icons.Material.Filled.Home),
            new BreadcrumbItem("Characters", "/characters", true, Icons.Material.Filled.PersonSearch)
        };

        [Inject]
        private IPopularCharacterProvider ViewsProvider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Stays null until initialization assigns it. While it is null and Loading is set,
        /// PopularLoading reports the lists as loading. OnParametersSetAsync turns a remaining null
        /// into PopularCharactersInfo.Empty.
        /// </summary>
        private PopularCharactersInfo _popularCharacters = null;
        private StalcraftRegion _region;
        /// <summary>
        /// Starts at Week, so the first render shows MostPopular7d until the user picks another
        /// period.
        /// </summary>
        private MostPopularPeriod _mostPopularPeriod = MostPopularPeriod.Week;

        /// <summary>
        /// True only while the page is loading and no data has arrived. Once _popularCharacters
        /// holds anything, even Empty, both lists drop their loading state.
        /// </summary>
        private bool PopularLoading => Loading && _popularCharacters == null;

        #region Rendering
        /// <summary>
        /// Builds the markup by hand. Each sequence number marks a fixed position in the tree, and
        /// Blazor's diff uses it to match frames between renders. Numbers must stay unique and
        /// unchanged when editing, and any added frame needs a number that collides with none of
        /// these.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Page metadata: the title plus breadcrumb structured data taken from _breadcrumbs.
            builder.OpenComponent<PageMeta>(0);
            builder.AddComponentParameter(1, "Title", AppTitleBuilder.StalcraftClanTitle("Character Search", 0, true));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(meta =>
            {
                meta.OpenComponent<BreadcrumbsStructuredData>(3);
                meta.AddComponentParameter(4, "Items", (IEnumerable<BreadcrumbItem>)_breadcrumbs);
                meta.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n\n");

            builder.OpenComponent<MudStack>(6);
            builder.AddComponentParameter(7, "Class", "mt-4");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(stack =>
            {
                stack.AddMarkupContent(9, "<h1 b-cr1fcb072f>Stalcraft Character Search</h1>\n    ");

                stack.OpenComponent<CharacterSearchForm>(10);
                stack.AddComponentParameter(11, "ButtonText", "Go");
                stack.AddComponentParameter(12, "Loading", Loading);
                stack.AddComponentParameter(13, "NavigateOnButtonClick", true);
                stack.AddComponentParameter(14, "Region", _region);
                // The callback is created with this component as its receiver. After storing the
                // new region, Blazor re-renders the page and the form gets the updated Region
                // back.
                stack.AddComponentParameter(15, "RegionChanged",
                    EventCallback.Factory.Create<StalcraftRegion>(this, value => _region = value));
                stack.CloseComponent();
                stack.AddMarkupContent(16, "\n    ");

                stack.OpenComponent<MudDivider>(17);
                stack.AddComponentParameter(18, "Class", "my-4");
                stack.CloseComponent();
                stack.AddMarkupContent(19, "\n    ");

                stack.OpenComponent<MudButton>(20);
                stack.AddComponentParameter(21, "Href", "/characters/leaderboard");
                stack.AddComponentParameter(22, "StartIcon", Icons.Material.Filled.Leaderboard);
                stack.AddComponentParameter(23, "EndIcon", Icons.Material.Filled.Leaderboard);
                stack.AddComponentParameter(24, "FullWidth", true);
                stack.AddComponentParameter(25, "Variant", Variant.Filled);
                stack.AddComponentParameter(26, "Color", Color.Dark);
                stack.AddComponentParameter(27, "Size", Size.Large);
                // The button stays disabled until the page's loading flag is cleared.
                stack.AddComponentParameter(28, "Disabled", Loading);
                stack.AddComponentParameter(29, "IconClass", "mx-4");
                stack.AddAttribute(30, "ChildContent", (RenderFragment)(button => button.AddContent(31, "View Leaderboards")));
                stack.CloseComponent();
                stack.AddMarkupContent(32, "\n\n    ");

                stack.OpenComponent<MudGrid>(33);
                stack.AddComponentParameter(34, "Class", "align-content-center align-stretch justify-center mt-2");
                stack.AddAttribute(35, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(36);
                    grid.AddComponentParameter(37, "xs", 12);
                    grid.AddComponentParameter(38, "sm", 6);
                    grid.AddComponentParameter(39, "md", 5);
                    grid.AddComponentParameter(40, "xl", 4);
                    grid.AddAttribute(41, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<CharacterLinksList>(42);
                        // Evaluated on every render, so changing _mostPopularPeriod through the
                        // selector below swaps the shown list without another fetch.
                        item.AddComponentParameter(43, "Characters", GetMostPopularForPeriod());
                        item.AddComponentParameter(44, "Title", "Most Popular");
                        item.AddComponentParameter(45, "RegionOnLeft", true);
                        item.AddComponentParameter(46, "Loading", PopularLoading);
                        item.AddAttribute(47, "ContentBelowList", (RenderFragment)(below =>
                        {
                            below.OpenComponent<MudSelect<MostPopularPeriod>>(48);
                            below.AddComponentParameter(49, "Label", "During ...");
                            below.AddComponentParameter(50, "Variant", Variant.Filled);
                            below.AddComponentParameter(51, "Clearable", false);
                            below.AddComponentParameter(52, "Dense", true);
                            below.AddComponentParameter(53, "Margin", Margin.Dense);
                            below.AddComponentParameter(54, "FullWidth", true);
                            // Labels come from PeriodToString; the select items below set only
                            // their values.
                            below.AddComponentParameter(55, "ToStringFunc", new Func<MostPopularPeriod, string>(PeriodToString));
                            below.AddComponentParameter(56, "Class", "ma-2");
                            below.AddComponentParameter(57, "Disabled", Loading);
                            below.AddComponentParameter(58, "Value", _mostPopularPeriod);
                            below.AddComponentParameter(59, "ValueChanged",
                                EventCallback.Factory.Create<MostPopularPeriod>(this, value => _mostPopularPeriod = value));
                            below.AddAttribute(60, "ChildContent", (RenderFragment)(options =>
                            {
                                options.OpenComponent<MudSelectItem<MostPopularPeriod>>(61);
                                options.AddComponentParameter(62, "Value", MostPopularPeriod.AllTime);
                                options.CloseComponent();
                                options.AddMarkupContent(63, "\n                        ");
                                options.OpenComponent<MudSelectItem<MostPopularPeriod>>(64);
                                options.AddComponentParameter(65, "Value", MostPopularPeriod.Month);
                                options.CloseComponent();
                                options.AddMarkupContent(66, "\n                        ");
                                options.OpenComponent<MudSelectItem<MostPopularPeriod>>(67);
                                options.AddComponentParameter(68, "Value", MostPopularPeriod.Week);
                                options.CloseComponent();
                            }));
                            below.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                    grid.AddMarkupContent(69, "\n        ");

                    grid.OpenComponent<MudItem>(70);
                    grid.AddComponentParameter(71, "xs", 12);
                    grid.AddComponentParameter(72, "sm", 6);
                    grid.AddComponentParameter(73, "md", 5);
                    grid.AddComponentParameter(74, "xl", 4);
                    grid.AddAttribute(75, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<CharacterLinksList>(76);
                        // Null-conditional because a render can happen before OnInitializedAsync
                        // has assigned the data.
                        item.AddComponentParameter(77, "Characters", _popularCharacters?.RecentlyViewed);
                        item.AddComponentParameter(78, "Title", "Recently Viewed");
                        item.AddComponentParameter(79, "RegionOnLeft", true);
                        item.AddComponentParameter(80, "Loading", PopularLoading);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                    grid.AddMarkupContent(81, "\n        ");

                    grid.OpenComponent<MudItem>(82);
                    grid.AddComponentParameter(83, "xs", 12);
                    grid.AddComponentParameter(84, "Class", "d-flex flex-row justify-center text-align-center pt-0");
                    grid.AddAttribute(85, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudText>(86);
                        item.AddComponentParameter(87, "Typo", Typo.caption);
                        item.AddAttribute(88, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(89, "Tables are updated with a delay to improve performance :) - ");
                            text.OpenComponent<MudLink>(90);
                            text.AddComponentParameter(91, "Href", "/faq#popular-characters");
                            text.AddComponentParameter(92, "Typo", Typo.inherit);
                            text.AddAttribute(93, "ChildContent", (RenderFragment)(link => link.AddContent(94, "FAQ")));
                            text.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #endregion

        #region Lifecycle
        /// <summary>
        /// Saved values are checked first, so state carried over from an earlier render skips the
        /// provider calls. Region and popular data are resolved independently: a saved region with
        /// no saved data still fetches the data.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (TryGetItem("_region", out StalcraftRegion region))
                _region = region;
            else
                _region = await RegionPreferencesProvider.GetPreferredSingleRegionAsync();

            if (TryGetItem("_popularCharacters", out PopularCharactersInfo popularCharacters))
                _popularCharacters = popularCharacters;
            else
                _popularCharacters = await ViewsProvider.GetAsync();

            // The base call comes after both fields are set, so any base logic runs with the page
            // state in place.
            await base.OnInitializedAsync();
        }

        protected override Task OnParametersSetAsync()
        {
            // Makes sure both lists receive a non-null object before loading is switched off. For
            // example, if the provider returned null, the lists show empty content instead of a
            // spinner.
            _popularCharacters ??= PopularCharactersInfo.Empty;

            ToggleLoading(false);
            return base.OnParametersSetAsync();
        }

        /// <summary>
        /// Writes the two values under the same key strings that OnInitializedAsync reads. Renaming
        /// a key on one side only makes the page fetch again instead of reusing the saved value.
        /// </summary>
        protected override Task PersistAsync()
        {
            PersistItem("_region", _region);
            PersistItem("_popularCharacters", _popularCharacters);

            return base.PersistAsync();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Supplies the selector labels. A value outside the enum falls back to its name, so
        /// (MostPopularPeriod)5 shows "5".
        /// </summary>
        private string PeriodToString(MostPopularPeriod period)
        {
            return period switch
            {
                MostPopularPeriod.AllTime => "All Time",
                MostPopularPeriod.Month => "Last Month",
                MostPopularPeriod.Week => "Last Week",
                _ => period.ToString()
            };
        }

        /// <summary>
        /// Maps the selected period to one list: AllTime gives MostPopular, Month gives
        /// MostPopular30d, Week gives MostPopular7d. It returns null when the data has not been
        /// loaded or the period is undefined, and the list then receives null Characters.
        /// </summary>
        private IEnumerable<CharacterLinkInfo> GetMostPopularForPeriod()
        {
            return _mostPopularPeriod switch
            {
                MostPopularPeriod.AllTime => _popularCharacters?.MostPopular,
                MostPopularPeriod.Month => _popularCharacters?.MostPopular30d,
                MostPopularPeriod.Week => _popularCharacters?.MostPopular7d,
                _ => null
            };
        }
        #endregion
    }
}
