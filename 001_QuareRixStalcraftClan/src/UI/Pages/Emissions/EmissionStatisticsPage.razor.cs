/*
 * Loads 30 days of emission history once, when the page is initialized. The period picked on the
 * page (_days) then filters that history in memory and groups it by region, newest first. Changing
 * the period sends no new request.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

namespace QuareRix.StalcraftClan.UI.Pages.Emissions
{
    /// <summary>
    /// Charts of the emission history of the last 30 days (the longest period the charts draw), narrowed to the
    /// period picked on the page.
    /// </summary>
    public partial class EmissionStatisticsPage : PageBase
    {
        /// <summary>
        /// Upper bound of the history fetched; a period longer than this still shows at most 30
        /// days.
        /// </summary>
        private const int HistoryDays = 30;

        [Inject]
        private IEmissionHistoryProvider HistoryProvider { get; set; }
        [Inject]
        private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; }
        [Inject]
        private IResponseOverride ResponseOverride { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// Static and shared by every instance, since the breadcrumbs never change.
        /// </summary>
        private static readonly List<BreadcrumbItem> _breadcrumbs = new List<BreadcrumbItem>()
        {
            new BreadcrumbItem("Home", "/", icon: Icons.Material.Filled.Home),
            new BreadcrumbItem("Emissions", "/emissions", icon: Icons.Material.Filled.Radar),
            new BreadcrumbItem("Statistics", "/emissions/statistics", disabled: true, icon: Icons.Material.Filled.BarChart)
        };

        private IEnumerable<EmissionInfo> _history;
        /// <summary>
        /// Days shown by default, out of the HistoryDays fetched.
        /// </summary>
        private int _days = 14;

        /// <summary>
        /// Stays true until the history has arrived.
        /// </summary>
        private bool IsLoading => Loading || _history is null;
        /// <summary>
        /// The cutoff is taken from the current time on every read. For example, with _days 14,
        /// only emissions that started within the last 14 days remain.
        /// </summary>
        private IEnumerable<EmissionInfo> EmissionsInPeriod => _history?
            .Where(emission => emission.StartTimestamp >= DateTime.UtcNow.AddDays(-_days))
            .ToArray();
        /// <summary>
        /// Regions without emissions in the period have no key at all.
        /// </summary>
        private IReadOnlyDictionary<StalcraftRegion, IEnumerable<EmissionInfo>> EmissionsPerRegion => EmissionsInPeriod?
            .GroupBy(emission => emission.Region)
            .ToDictionary(group => group.Key, group => (IEnumerable<EmissionInfo>)group.OrderByDescending(emission => emission.StartTimestamp).ToArray());

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            try
            {
                ToggleLoading(true);
                // A null answer becomes an empty sequence, so IsLoading turns false and the charts
                // render empty.
                _history = (await HistoryProvider.GetEmissionHistoryAsync(HistoryDays, 0)) ?? Enumerable.Empty<EmissionInfo>();
            }
            finally
            {
                ToggleLoading(false);
            }
        }
    }
}
