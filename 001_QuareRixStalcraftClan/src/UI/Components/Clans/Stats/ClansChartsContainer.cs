/*
 * Renders a clan statistics dashboard with region and faction multi-select filters, two split
 * switches and a column of historical charts, each of which plots one numeric field of the same
 * series data. The filter values are flag enums, expanded into arrays whose lengths decide whether
 * splitting is possible and how many series result. OnParametersSet and the change handlers
 * refresh those arrays and the split count, then RebuildData filters, de-duplicates per day and
 * groups Stats into _seriesData, which every chart panel receives. The change handlers turn a
 * split off when the product of split counts would exceed _maxSplitCount.
 */
using ApexCharts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Charts;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    /// <summary>
    /// Charts show a loading state while Stats or _seriesData is null or the parent sets Loading.
    /// </summary>
    public class ClansChartsContainer : ComponentBase
    {
        [Parameter, EditorRequired]
        public IEnumerable<RegionFactionClanStatisticsInfo> Stats { get; init; }

        /// <summary>
        /// A value of StalcraftRegion.Unknown is treated as all four regions by GetRegions and
        /// OnRegionChangedAsync.
        /// </summary>
        [Parameter]
        public StalcraftRegion Regions { get; set; }
        [Parameter]
        public EventCallback<StalcraftRegion> RegionsChanged { get; set; }
        /// <summary>
        /// The default value is treated as Duty, Freedom, Mercenaries and Covenant together by
        /// GetFactions.
        /// </summary>
        [Parameter]
        public StalcraftFaction Factions { get; set; }
        [Parameter]
        public EventCallback<StalcraftFaction> FactionsChanged { get; set; }

        [Parameter]
        public Color LoadingColor { get; init; } = Color.Primary;
        [Parameter]
        public bool Loading { get; init; }

        [Inject]
        private ITimestampFormatter TimestampFormatter { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        /// <summary>
        /// These arrays are refilled in OnParametersSet before the first render, so the Can*
        /// properties read them only after they are set.
        /// </summary>
        private StalcraftRegion[] _selectedRegions;
        private StalcraftFaction[] _selectedFactions;

        /// <summary>
        /// These hold the user's choice; the effective split also needs more than one selected
        /// value, as shown in SplitRegions and SplitFactions.
        /// </summary>
        private bool _splitRegions;
        private bool _splitFactions = true;

        /// <summary>
        /// Number of series the split choices produce, e.g. 2 regions split and 3 factions split
        /// give 2 * 3 = 6, which is above the limit.
        /// </summary>
        private int _splitCount;
        private const int _maxSplitCount = 4;  

        private bool SplitRegions => _splitRegions && CanSplitRegions;
        private bool SplitFactions => _splitFactions && CanSplitFactions;
        private bool CanSplitRegions => _selectedRegions.Length > 1;
        private bool CanSplitFactions => _selectedFactions.Length > 1;
        /// <summary>
        /// Averages are shown only when every series stands for a single region and a single
        /// faction, either because one is selected or because that dimension is split; with two
        /// regions unsplit the average panels are hidden.
        /// </summary>
        private bool CanShowAverages => (_selectedRegions.Length is 1 || SplitRegions) && (_selectedFactions.Length is 1 || SplitFactions);

        private bool IsLoading => Stats == null || _seriesData == null || Loading;

        /// <summary>
        /// Snapshot of the inputs used by the last rebuild, compared in OnParametersSet to skip
        /// rebuilding when nothing changed.
        /// </summary>
        private StalcraftRegion _lastRegions;
        private StalcraftFaction _lastFactions;
        private IEnumerable<RegionFactionClanStatisticsInfo> _lastStats;
        
        /// <summary>
        /// One entry per series key, each holding one merged statistics entry per local date in
        /// ascending date order.
        /// </summary>
        private IDictionary<RegionAndFaction, IEnumerable<RegionFactionClanStatisticsInfo>> _seriesData;

        /// <summary>
        /// Each child block gets a distinct base sequence number (46, 59, 100 to 900) spaced wider
        /// than the offsets its helper adds, so Blazor's diffing sees stable, non-overlapping
        /// sequence numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "Class", "d-flex flex-row gap-1 justify-center align-self-center");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(filters =>
            {
                filters.OpenComponent<MudItem>(4);
                filters.AddComponentParameter(5, "xs", 12);
                filters.AddComponentParameter(6, "sm", 6);
                filters.AddComponentParameter(7, "lg", 4);
                filters.AddComponentParameter(8, "xl", 3);
                filters.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<StalcraftRegionDropdown>(10);
                    item.AddComponentParameter(11, "Variant", Variant.Text);
                    item.AddComponentParameter(12, "Label", "Stalcraft Region(s)");
                    item.AddComponentParameter(13, "Value", Regions);
                    // Changes go through OnRegionChangedAsync, which normalizes an empty selection
                    // before raising RegionsChanged.
                    item.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<StalcraftRegion>(this, OnRegionChangedAsync));
                    item.AddComponentParameter(15, "MultiSelect", true);
                    item.AddComponentParameter(16, "SelectAll", true);
                    item.AddComponentParameter(17, "Margin", Margin.None);
                    item.AddComponentParameter(18, "MultiSelectSeparator", " + ");
                    item.AddComponentParameter(19, "Placeholder", "EU + NA + SEA + RU");
                    item.AddComponentParameter(20, "AllSelectedText", "EU + NA + SEA + RU");
                    item.CloseComponent();
                }));
                filters.CloseComponent();

                filters.OpenComponent<MudItem>(22);
                filters.AddComponentParameter(23, "xs", 12);
                filters.AddComponentParameter(24, "sm", 6);
                filters.AddComponentParameter(25, "lg", 4);
                filters.AddComponentParameter(26, "xl", 3);
                filters.AddAttribute(27, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<StalcraftFactionDropdown>(28);
                    item.AddComponentParameter(29, "Variant", Variant.Text);
                    item.AddComponentParameter(30, "Label", "Faction(s)");
                    item.AddComponentParameter(31, "Value", Factions);
                    item.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<StalcraftFaction>(this, OnFactionChangedAsync));
                    item.AddComponentParameter(33, "MultiSelect", true);
                    item.AddComponentParameter(34, "Clearable", true);
                    item.AddComponentParameter(35, "SelectAll", true);
                    item.AddComponentParameter(36, "Margin", Margin.None);
                    item.AddComponentParameter(37, "MultiSelectSeparator", " + ");
                    item.AddComponentParameter(38, "Placeholder", "Duty + Freedom + Mercenaries + Covenant");
                    item.AddComponentParameter(39, "AllSelectedText", "Duty + Freedom + Mercenaries + Covenant");
                    item.AddComponentParameter(40, "EnableBaseFactions", false);
                    item.CloseComponent();
                }));
                filters.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(42);
            builder.AddComponentParameter(43, "xs", 12);
            builder.AddComponentParameter(44, "Class", "d-flex flex-row gap-1 justify-center align-self-center");
            builder.AddAttribute(45, "ChildContent", (RenderFragment)(switches =>
            {
                // The switches show the stored preference and are disabled when only one value is
                // selected, in which case the effective split is off regardless.
                RenderSplitSwitch(switches, 46, "Split Regions", _splitRegions, OnSplitRegionsChanged, !CanSplitRegions);
                RenderSplitSwitch(switches, 59, "Split Factions", _splitFactions, OnSplitFactionsChanged, !CanSplitFactions);
            }));
            builder.CloseComponent();

            RenderChartPanel(builder, 100, "Clans Count", s => s.ClanCount);
            RenderChartPanel(builder, 200, "Total Members", s => s.MemberCount);
            // The average panels use smooth curves and two-decimal tooltips; they are omitted
            // entirely when CanShowAverages is false.
            if (CanShowAverages)
                RenderChartPanel(builder, 300, "Average Members per Clan", s => (decimal)s.AverageMemberCount,
                    max: 30, tooltipValueFormatter: ApexChartsSeriesValueFormatter.ValueWithDecimals(2), curveType: Curve.Smooth);
            if (CanShowAverages)
                RenderChartPanel(builder, 400, "Average Clan Level", s => (decimal)s.AverageLevel,
                    max: 4, tooltipValueFormatter: ApexChartsSeriesValueFormatter.ValueWithDecimals(2), curveType: Curve.Smooth);
            // The first level panel gets its own paper classes; every other panel uses the
            // default.
            RenderChartPanel(builder, 500, "Level 1 Clans", s => s.GetClansForLevel(1), paperClass: "pa-2 pb-4 d-flex flex-column justify-center");
            RenderChartPanel(builder, 600, "Level 2 Clans", s => s.GetClansForLevel(2));
            RenderChartPanel(builder, 700, "Level 3 Clans", s => s.GetClansForLevel(3));
            RenderChartPanel(builder, 800, "Largest Clan", s => s.MaxMemberCount, max: 30);
            RenderChartPanel(builder, 900, "Smallest Clan", s => s.MinMemberCount, max: 30);
        }

        /// <summary>
        /// Uses sequence numbers sequence through sequence + 11, so callers must leave that range
        /// free.
        /// </summary>
        private void RenderSplitSwitch(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> valueChanged, bool disabled)
        {
            builder.OpenComponent<MudItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "xs", 12);
            builder.AddComponentParameter(sequence + 2, "sm", 6);
            builder.AddComponentParameter(sequence + 3, "lg", 4);
            builder.AddComponentParameter(sequence + 4, "xl", 3);
            builder.AddComponentParameter(sequence + 5, "Class", "d-flex flex-row justify-center align-center");
            builder.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudSwitch<bool>>(sequence + 7);
                item.AddComponentParameter(sequence + 8, "Value", value);
                item.AddComponentParameter(sequence + 9, "ValueChanged", EventCallback.Factory.Create<bool>(this, valueChanged));
                item.AddComponentParameter(sequence + 10, "Disabled", disabled);
                item.AddComponentParameter(sequence + 11, "Label", label);
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence numbers sequence through sequence + 21; optional parameters are added only
        /// when given, so the chart keeps its own defaults otherwise.
        /// </summary>
        private void RenderChartPanel(RenderTreeBuilder builder, int sequence, string title, Func<RegionFactionClanStatisticsInfo, decimal> valueSelector,
            int? max = null, string tooltipValueFormatter = null, Curve? curveType = null, string paperClass = "pa-2 pb-4")
        {
            builder.OpenComponent<MudItem>(sequence);
            builder.AddComponentParameter(sequence + 1, "xs", 12);
            builder.AddComponentParameter(sequence + 2, "Class", "d-flex flex-column justify-center text-align-center");
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudPaper>(sequence + 4);
                item.AddComponentParameter(sequence + 5, "Elevation", 1);
                item.AddComponentParameter(sequence + 6, "Class", paperClass);
                item.AddAttribute(sequence + 7, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudText>(sequence + 8);
                    paper.AddComponentParameter(sequence + 9, "Typo", Typo.h2);
                    paper.AddAttribute(sequence + 10, "ChildContent", (RenderFragment)(text => text.AddContent(sequence + 11, title)));
                    paper.CloseComponent();

                    paper.OpenComponent<ClansHistoricalChart>(sequence + 12);
                    // Every panel shares the same series dictionary and differs only in the value
                    // selector and display options.
                    paper.AddComponentParameter(sequence + 13, "SeriesData", _seriesData);
                    paper.AddComponentParameter(sequence + 14, "SplitFactions", SplitFactions);
                    paper.AddComponentParameter(sequence + 15, "SplitRegions", SplitRegions);
                    paper.AddComponentParameter(sequence + 16, "ValueSelector", valueSelector);
                    if (max != null)
                        paper.AddComponentParameter(sequence + 17, "Max", max);
                    if (tooltipValueFormatter != null)
                        paper.AddComponentParameter(sequence + 18, "TooltipValueFormatter", tooltipValueFormatter);
                    paper.AddComponentParameter(sequence + 19, "Loading", IsLoading);
                    paper.AddComponentParameter(sequence + 20, "LoadingColor", LoadingColor);
                    if (curveType != null)
                        paper.AddComponentParameter(sequence + 21, "CurveType", curveType.Value);
                    paper.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The selected arrays and split count are refreshed on every parameter update, while the
        /// heavier rebuild runs only when Regions, Factions or Stats differ from the last rebuild.
        /// </summary>
        protected override void OnParametersSet()
        {
            _selectedRegions = GetRegions();
            _selectedFactions = GetFactions();

            RecalculateSplitCount();

            if (Regions != _lastRegions || Factions != _lastFactions || !Stats.Same(_lastStats))
                RebuildData();

            base.OnParametersSet();
        }
        
        /// <summary>
        /// Clearing the picker yields Unknown, which is mapped to all four regions before
        /// comparing, so an empty selection counts as selecting everything.
        /// </summary>
        private Task OnRegionChangedAsync(StalcraftRegion region)
        {
            if (region is StalcraftRegion.Unknown)
                region = StalcraftRegion.EU | StalcraftRegion.NA | StalcraftRegion.SEA | StalcraftRegion.RU;

            if (Regions == region)
                return Task.CompletedTask;

            Regions = region;
            _selectedRegions = GetRegions();

            RecalculateSplitCount();
            // Only the region split is turned off here; e.g. with factions split over 2 and
            // regions split over 3, the count 6 exceeds 4 and region splitting stops, leaving 2
            // series.
            if (_splitRegions && _splitCount > _maxSplitCount)
                _splitRegions = false;

            // The data is rebuilt and the snapshot updated before notifying the parent, so the
            // parameter update that follows finds nothing changed.
            RebuildData();
            return RegionsChanged.InvokeAsync(Regions);
        }

        /// <summary>
        /// Unlike regions, no mapping is done here; an empty faction value is expanded to the four
        /// factions by GetFactions.
        /// </summary>
        private Task OnFactionChangedAsync(StalcraftFaction faction)
        {
            if (Factions == faction)
                return Task.CompletedTask;

            Factions = faction;
            _selectedFactions = GetFactions();

            RecalculateSplitCount();
            if (_splitFactions && _splitCount > _maxSplitCount)
                _splitFactions = false;

            RebuildData();
            return FactionsChanged.InvokeAsync(Factions);
        }

        /// <summary>
        /// Turning region splitting on gives it priority: if the product then exceeds the limit,
        /// faction splitting is switched off and the count recomputed, e.g. 3 regions by 3 factions
        /// gives 9, then 3.
        /// </summary>
        private void OnSplitRegionsChanged(bool value)
        {
            _splitRegions = value;
            RecalculateSplitCount();

            if (value && _splitCount > _maxSplitCount)
            {
                // Inside this branch value is true, so this always sets the faction split to
                // false.
                _splitFactions = !value;
                RecalculateSplitCount();
            }

            RebuildData();
        }

        private void OnSplitFactionsChanged(bool value)
        {
            _splitFactions = value;
            RecalculateSplitCount();

            // Mirror of OnSplitRegionsChanged: enabling the faction split turns the region split
            // off when the product exceeds the limit.
            if (value && _splitCount > _maxSplitCount)
            {
                _splitRegions = !value;
                RecalculateSplitCount();
            }

            RebuildData();
        }

        /// <summary>
        /// The length of the resulting array drives CanSplitRegions, the split count and the filter
        /// in BuildSeriesData.
        /// </summary>
        private StalcraftRegion[] GetRegions() => (Regions is StalcraftRegion.Unknown ? StalcraftRegion.EU | StalcraftRegion.NA | StalcraftRegion.SEA | StalcraftRegion.RU : Regions).GetSetFlagsValues().ToArray();
        private StalcraftFaction[] GetFactions() => (Factions == default ? StalcraftFaction.Duty | StalcraftFaction.Freedom | StalcraftFaction.Mercenaries | StalcraftFaction.Covenant : Factions).GetSetFlagsValues().ToArray();

        /// <summary>
        /// The snapshot is taken even when Stats is null, so a later non-null Stats compares as
        /// changed; in that case the previous _seriesData is kept.
        /// </summary>
        private void RebuildData()
        {
            _lastRegions = Regions;
            _lastFactions = Factions;
            _lastStats = this.Stats;

            if (this.Stats == null)
                return;
            else
                _seriesData = BuildSeriesData();
        }

        /// <summary>
        /// An unsplit dimension contributes a factor of 1, whatever its selection size.
        /// </summary>
        private void RecalculateSplitCount()
            => _splitCount = (_splitRegions ? _selectedRegions.Length : 1) * (_splitFactions ? _selectedFactions.Length : 1);

        /// <summary>
        /// Keeps only selected regions and factions, then for each local date, region and faction
        /// keeps the entry with the latest Timestamp, groups these into series keys, and inside
        /// each series merges all entries sharing a local date. E.g. with EU and NA unsplit and
        /// Duty split, the latest EU-Duty and NA-Duty entries of a day become one merged entry
        /// under the Duty series.
        /// </summary>
        private Dictionary<RegionAndFaction, IEnumerable<RegionFactionClanStatisticsInfo>> BuildSeriesData()
            => Stats
            .Where(s => _selectedFactions.Contains(s.Faction) && _selectedRegions.Contains(s.Region))
            .GroupBy(s => new ByDateGroup(s.LocalTimestamp.Date, s.Region, s.Faction))
            .Select(group => group.MaxBy(s => s.Timestamp))
            .GroupBy(GroupSplit())
            .OrderBy(s => s.Key.Region)
            .ThenBy(s => s.Key.Faction)
            .ToDictionary(s => s.Key, s => s
                .GroupBy(s => s.LocalTimestamp.Date)
                .OrderBy(d => d.Key)
                .Select(g => RegionFactionClanStatisticsInfo.MergeStats(g))
                .ToArray().AsEnumerable());

        /// <summary>
        /// Unsplit dimensions use the whole Regions or Factions value in the key, so all entries
        /// from that dimension fall into the same series.
        /// </summary>
        private Func<RegionFactionClanStatisticsInfo, RegionAndFaction> GroupSplit()
        {
            if (SplitRegions && SplitFactions)
                return stat => new RegionAndFaction(stat.Region, stat.Faction);
            else if (SplitRegions)
                return stat => new RegionAndFaction(stat.Region, this.Factions);
            else if (SplitFactions)
                return stat => new RegionAndFaction(this.Regions, stat.Faction);
            else
                return stat => new RegionAndFaction(this.Regions, this.Factions);
        }

        /// <summary>
        /// Record value equality makes entries with the same date, region and faction land in one
        /// group.
        /// </summary>
        private record ByDateGroup(DateTime Date, StalcraftRegion Region, StalcraftFaction Faction);
    }
}
