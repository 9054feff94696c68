/*
 * Loads clan statistics by region and faction, lets the user pick one day or a pair of days, and
 * groups that day's records by faction for the chosen region. On the client render, LoadStatsAsync
 * fetches the records, works out the first and last days, the full day list and the last eight
 * slider days, then selects the newest day. Slider and advanced-selector changes both go through
 * OnSelectedDateRangeChanged, which re-queries only the ends that changed and then calls
 * FilterForRegion to rebuild the two faction dictionaries. The region comes from persisted page
 * state or the stored preference, and PersistAsync saves it again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.ClientPreferences;

#nullable enable
namespace QuareRix.StalcraftClan.UI.Pages.Clans
{
    public partial class ClanStatisticsPage : PageBase
    {
        #region services

        [Microsoft.AspNetCore.Components.InjectAttribute] private ITimestampFormatter TimestampFormatter { get; set; } = default!;
        [Microsoft.AspNetCore.Components.InjectAttribute] private IClansStatisticsProvider Provider { get; set; } = default!;
        [Microsoft.AspNetCore.Components.InjectAttribute] private IClientPreferencesProvider<RegionPreferences> RegionPreferencesProvider { get; set; } = default!;
        [Microsoft.AspNetCore.Components.InjectAttribute] private IResponseOverride ResponseOverride { get; set; } = default!;
        [Microsoft.AspNetCore.Components.InjectAttribute] private ICdnUrlResolver CdnUrlResolver { get; set; } = default!;
        [Microsoft.AspNetCore.Components.InjectAttribute] private ITypedAuthorizationService AuthService { get; set; } = default!;

        #endregion

        /// <summary>
        /// Static, so every page instance shares one list; the third argument is MudBlazor's
        /// disabled flag, set only on the current page's entry.
        /// </summary>
        private static readonly List<BreadcrumbItem> _breadcrumbs = new List<BreadcrumbItem>()
        {
            new BreadcrumbItem("Home", "/", false, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>"),
            new BreadcrumbItem("Clans", "/clans", false, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 1L3 5v6c0 5.55 3.84 10.74 9 12 5.16-1.26 9-6.45 9-12V5l-9-4z\"/>"),
            new BreadcrumbItem("Clans Statistics", "/clans/statistics", true, "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 24 24\"><title>chart-areaspline-variant</title><path d=\"M22,21H2V3H4V15.54L9.5,6L16,9.78L20.24,2.45L21.97,3.45L22,21Z\" /></svg>")
        };

        /// <summary>
        /// Sorted by LocalTimestamp; the selected stats belong to the range End, the compare stats
        /// to the range Start.
        /// </summary>
        private IEnumerable<RegionFactionClanStatisticsInfo>? _allStats;
        private IEnumerable<RegionFactionClanStatisticsInfo>? _selectedDateStats;
        private IEnumerable<RegionFactionClanStatisticsInfo>? _compareDateStats;
        private IReadOnlyDictionary<StalcraftFaction, IEnumerable<RegionFactionClanStatisticsInfo>>? _statsByFactionForSelectedDate;
        private IReadOnlyDictionary<StalcraftFaction, IEnumerable<RegionFactionClanStatisticsInfo>>? _statsByFactionForCompareDate;

        private StalcraftRegion _region = StalcraftRegion.EU;
        private DateRange _selectedDateRange = new DateRange(DateTime.Today, DateTime.Today);
        private DateTime _minDate;
        private DateTime _maxDate;
        private DateTime[] _dates = default!;
        private DateTime[] _sliderDates = default!;

        private int _sliderSelectedValue;
        private bool _advancedDateSelector;

        /// <summary>
        /// Stays true during prerender, because LoadStatsAsync only runs on the client and
        /// _selectedDateStats stays null until it does.
        /// </summary>
        private bool IsLoading => _selectedDateStats == null || _dates == default || Loading;
        private bool IsComparingDifferentDates => _selectedDateRange.Start!.Value.Date != _selectedDateRange.End!.Value.Date;
        private Color LoadingColor => Color.Primary;

        protected override async Task OnInitializedAsync()
        {
            // A region persisted by PersistAsync takes priority over the stored preference.
            if (TryGetItem("_region", out StalcraftRegion region))
                _region = region;
            else
                _region = await RegionPreferencesProvider.GetPreferredMultipleRegionsAsync();

            await base.OnInitializedAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            if (RenderLocation.IsClient)
                await LoadStatsAsync();

            await base.OnParametersSetAsync();
        }

        private async Task LoadStatsAsync()
        {
            ToggleLoading(true);
            try
            {
                IEnumerable<RegionFactionClanStatisticsInfo> stats = await Provider.GetRegionFactionStatisticsAsync(14);
                // Max and Min throw on an empty sequence, so a provider returning no records fails
                // the load; the finally block still clears the loading flag.
                _maxDate = stats.Max(e => e.LocalTimestamp);
                _minDate = stats.Min(e => e.LocalTimestamp);
                _allStats = stats.OrderBy(e => e.LocalTimestamp).ToArray();
                _dates = BreakdownDates(_maxDate, _minDate);
                // The slider offers at most the eight newest days, fewer if the data spans less.
                _sliderDates = _dates.TakeLast(8).ToArray();
                // Start and End are both the newest timestamp, so the first view compares nothing.
                OnSelectedDateRangeChanged(new DateRange(_maxDate, _maxDate));
            }
            finally
            {
                ToggleLoading(false);
            }
        }

        private DateTime[] BreakdownDates(DateTime max, DateTime min)
        {
            max = max.Date;
            min = min.Date;
            // Time of day is dropped first: if min falls on day 10 and max on day 13, dayCount is
            // 3 and the array holds days 10, 11, 12 and 13.
            int dayCount = (int)(max - min).TotalDays;
            var result = new DateTime[dayCount + 1];
            for (int day = 0; day <= dayCount; day++)
            {
                result[day] = min.AddDays(day);
            }
            return result;
        }

        private void ToggleAdvancedDateSelector()
        {
            _advancedDateSelector = !_advancedDateSelector;
            if (!_advancedDateSelector)
            {
                // When the advanced selector closes, a start earlier than the first slider day is
                // clamped to it, and the end is reset to the newest day.
                DateTime start = _selectedDateRange.Start < _sliderDates[0]
                    ? _sliderDates[0] : _selectedDateRange.Start!.Value;
                OnSelectedDateRangeChanged(new DateRange(start, _maxDate));
            }
        }

        private void OnSliderDateChanged(int sliderValue)
        {
            // sliderValue indexes _sliderDates, so it must be below its length.
            DateTime date = _sliderDates[sliderValue];
            _sliderSelectedValue = sliderValue;
            OnSelectedDateRangeChanged(new DateRange(date, _maxDate));
        }

        private void OnSelectedDateRangeChanged(DateRange range)
        {
            // update stats
            if (_selectedDateRange == null || _selectedDateRange.End != range.End)
                _selectedDateStats = GetForDate(range.End!.Value).ToArray();
            // For a same-day range the compare stats are the selected stats, with no second query.
            if (range.Start!.Value.Date == range.End!.Value.Date)
                _compareDateStats = _selectedDateStats;
            else if (_selectedDateRange == null || _selectedDateRange.Start != range.Start)
                _compareDateStats = GetForDate(range.Start!.Value).ToArray();

            // The stored range is updated before FilterForRegion, because
            // IsComparingDifferentDates reads it.
            if (_selectedDateRange == null || _selectedDateRange != range)
            {
                _selectedDateRange = range;
                FilterForRegion();
            }
        }

        private Task ChangeRegionAsync(StalcraftRegion region)
        {
            ToggleLoading(true);
            // Requests a render with the loading flag set before filtering.
            StateHasChanged();
            // Unknown is treated as All.
            if (region == StalcraftRegion.Unknown)
                region = StalcraftRegion.All;
            this._region = region;
            FilterForRegion();
            ToggleLoading(false);
            // The returned task is the save of the preference.
            return RegionPreferencesProvider.UpdateLastSelectedMultipleRegionsAsync(region);
        }

        private void FilterForRegion()
        {
            IReadOnlyDictionary<StalcraftFaction, IEnumerable<RegionFactionClanStatisticsInfo>> Filter(IEnumerable<RegionFactionClanStatisticsInfo> stats)
            {
                // The region is tested as flags: a record is kept when its region is among the
                // selected ones; All and Unknown skip filtering.
                if (_region != StalcraftRegion.Unknown && _region != StalcraftRegion.All)
                    stats = stats.Where(r => _region.HasFlagFast(r.Region));

                // Each group is copied to an array so that the dictionary values do not re-run the
                // query.
                return stats.GroupBy(e => e.Faction)
                    .ToDictionary(e => e.Key, e => e.ToArray().AsEnumerable());
            }

            _statsByFactionForSelectedDate = Filter(_selectedDateStats!);
            // For a single day both dictionaries are the same instance.
            _statsByFactionForCompareDate = IsComparingDifferentDates ? Filter(_compareDateStats!) : _statsByFactionForSelectedDate;
        }

        protected override Task PersistAsync()
        {
            // Read back by TryGetItem in OnInitializedAsync.
            PersistItem("_region", _region);
            return base.PersistAsync();
        }

        private IEnumerable<RegionFactionClanStatisticsInfo> GetForDate(DateTime date)
        {
            date = date.Date;
            // The newest day matches only records whose UTC Timestamp equals the converted
            // maximum, which is the single latest snapshot. Any other day matches every record
            // whose local date falls on it.
            if (date == _maxDate.Date)
            {
                date = _maxDate.ToUniversalTime();
                return _allStats!.Where(e => e.Timestamp == date);
            }
            else
                return _allStats!.Where(e => e.LocalTimestamp.Date == date);
        }
    }
}
