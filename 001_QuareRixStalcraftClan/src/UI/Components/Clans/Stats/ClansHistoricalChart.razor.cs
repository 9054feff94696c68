/*
 * Draws a time-series line chart of clan statistics, with one line per region/faction key, and
 * shows a spinner until the chart can be used. OnParametersSetAsync builds the ApexCharts options
 * on the client only. It caches them against the split flags and the SeriesData instance, and
 * pushes rebuilt options into a chart that has already been captured. BuildRenderTree keeps the
 * chart inside HiddenContent while loading; the chart's OnRendered callback sets _chartReady,
 * which ends the loading state. GetSeriesName picks each legend label from the key and the two
 * split flags.
 */
using ApexCharts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Charts;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    public class ClansHistoricalChart : ComponentBase
    {
        /// <summary>
        /// Filled by the reference capture in BuildRenderTree and null until the chart first
        /// renders, so OnParametersSetAsync pushes options only once it exists.
        /// </summary>
        private ApexChart<RegionFactionClanStatisticsInfo> _chart = null!;
        private ApexChartOptions<RegionFactionClanStatisticsInfo> _options = null!;
        /// <summary>
        /// These three fields record the inputs the current _options were built from, and
        /// OnParametersSetAsync compares against them to skip a rebuild.
        /// </summary>
        private bool _lastSplitRegions = false;
        private bool _lastSplitFactions = false;
        private IDictionary<RegionAndFaction, IEnumerable<RegionFactionClanStatisticsInfo>>? _lastSeriesData = null;
        private bool _chartReady = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // On the server _options stays null and the chart is never emitted, so only this
            // spinner renders there.
            if (IsLoading)
            {
                builder.OpenComponent(0, typeof(MudProgressCircular));
                builder.AddComponentParameter(1, "Indeterminate", true);
                builder.AddComponentParameter(2, "Color", LoadingColor);
                builder.AddComponentParameter(3, "Style", "height: 300px; width: 300px; padding: 50px;");
                builder.CloseComponent();
            }
            // The chart renders hidden while loading instead of being left out. IsLoading stays
            // true until OnRendered fires, and that callback fires only once the chart exists, so
            // omitting the chart would leave the spinner up forever.
            if (RenderLocation.IsClient)
            {
                builder.OpenComponent(4, typeof(HiddenContent));
                builder.AddComponentParameter(5, "Hidden", IsLoading);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(__builder =>
                {
                    __builder.OpenComponent(7, typeof(ApexChart<RegionFactionClanStatisticsInfo>));
                    __builder.AddComponentParameter(8, "FormatYAxisLabel", (Func<decimal, string>)((e) => e.ToString("0")));
                    __builder.AddComponentParameter(9, "XAxisType", (ApexCharts.XAxisType?)ApexCharts.XAxisType.Datetime);
                    __builder.AddComponentParameter(10, "Options", _options);
                    // The EventCallback is created against this component, so Blazor re-renders it
                    // after OnChartReady runs, which removes the spinner and unhides the chart.
                    __builder.AddComponentParameter(11, "OnRendered", EventCallback.Factory.Create(this, OnChartReady));
                    __builder.AddAttribute(12, "ChildContent", (RenderFragment)((__builder2) =>
                    {
                        foreach (var kvp in SeriesData)
                        {
                            __builder2.OpenComponent(13, typeof(ApexPointSeries<RegionFactionClanStatisticsInfo>));
                            __builder2.AddComponentParameter(14, "Items", kvp.Value);
                            __builder2.AddComponentParameter(15, "SeriesType", SeriesType.Line);
                            __builder2.AddComponentParameter(16, "Name", GetSeriesName(kvp.Key));
                            __builder2.AddComponentParameter(17, "YValue", (Func<RegionFactionClanStatisticsInfo, decimal?>)((e) => ValueSelector(e)));
                            __builder2.AddComponentParameter(18, "XValue", (Func<RegionFactionClanStatisticsInfo, object>)((e) => e.Timestamp.Date));
                            // Keying each series by its RegionAndFaction lets the diff match
                            // series across renders by key rather than by position when entries
                            // are added, removed or reordered.
                            __builder2.SetKey(kvp.Key);
                            __builder2.CloseComponent();
                        }
                    }));
                    __builder.AddComponentReferenceCapture(19, __value => _chart = (ApexCharts.ApexChart<QuareRix.StalcraftClan.Clans.RegionFactionClanStatisticsInfo>)__value);
                    __builder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter, EditorRequired]
        public IDictionary<RegionAndFaction, IEnumerable<RegionFactionClanStatisticsInfo>> SeriesData { get; init; }
        [Parameter]
        public Color LoadingColor { get; init; } = Color.Primary;
        [Parameter]
        public bool SplitRegions { get; init; }
        [Parameter]
        public bool SplitFactions { get; init; }
        [Parameter]
        public Curve CurveType { get; init; } = Curve.Smooth;
        [Parameter, EditorRequired]
        public Func<RegionFactionClanStatisticsInfo, decimal> ValueSelector { get; init; }
        [Parameter]
        public string TooltipValueFormatter { get; init; }
        [Parameter]
        public int? Max { get; init; }
        [Parameter]
        public bool Loading { get; init; }
        /// <summary>
        /// True on the server, before options exist, before the chart has rendered once, or while
        /// the parent reports loading.
        /// </summary>
        private bool IsLoading => Loading || _options is null || !_chartReady;

        /// <summary>
        /// Options are rebuilt when the split flags change or a different SeriesData instance is
        /// passed, so the fitted Y range is recomputed for new values under the same keys.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (RenderLocation.IsServer)
                return;

            // On the first call both flags equal their false defaults and _lastSeriesData is null,
            // so a null SeriesData returns here and leaves _options null, keeping the spinner up
            // until data arrives.
            if (_lastSplitRegions == SplitRegions && _lastSplitFactions == SplitFactions)
            {
                // Options are reused only for the same SeriesData instance; a new dictionary may
                // hold values outside the fitted Y range even with the same keys.
                if (ReferenceEquals(SeriesData, _lastSeriesData))
                    return;
            }
            _lastSplitRegions = SplitRegions;
            _lastSplitFactions = SplitFactions;
            _lastSeriesData = SeriesData;

            ApexChartOptionsBuilder<RegionFactionClanStatisticsInfo> optionsBuilder = new ApexChartOptionsBuilder<RegionFactionClanStatisticsInfo>()
                .WithHeight("300px")
                .WithLegend(builder => builder.ShowAlways())
                .WithStroke(builder => builder.WithCurveType(CurveType))
                .WithTooltip(builder => builder.WithYTooltip(yBuilder =>
                {
                    yBuilder.WithFormat(TooltipValueFormatter);
                }));
            if (SeriesData is not null)
            {
                // && binds tighter than ||, so faction colors apply when factions are split
                // without regions, or when there is exactly one series. Colors are assigned by
                // position in Keys, so they match the lines only while Keys enumerate in the same
                // order as the SeriesData loop in BuildRenderTree.
                if (SplitFactions && !SplitRegions || SeriesData.DistinctBy(e => e.Key).Count() == 1)
                {
                    optionsBuilder.WithColors(SeriesData.Keys.Select(rf => FactionColors.GetHtmlColorCodeForFaction(rf.Faction)).ToArray());
                }
                if (!Max.HasValue)
                {
                    // No values at all give an axis of 0..0.
                    decimal max = SeriesData.Values.SelectMany(v => v).Select(ValueSelector).DefaultIfEmpty(0).Max();
                    decimal min = SeriesData.Values.SelectMany(v => v).Select(ValueSelector).DefaultIfEmpty(0).Min();
                    // Rounds outward to whole numbers: values from 3.2 to 7.6 give an axis of 3 to
                    // 8.
                    optionsBuilder.AddYAxis(builder => builder
                        .WithMaxValue(Math.Ceiling(max))
                        .WithMinValue(Math.Floor(min)));
                }
                else
                {
                    // A fixed Max gives a 0..Max axis, and nice scaling is disabled so the top
                    // stays exactly at Max instead of being adjusted.
                    optionsBuilder.AddYAxis(builder => builder
                        .WithMaxValue(Max.Value)
                        .WithMinValue(0)
                        .DisableNiceScaling());
                }
            }
            _options = optionsBuilder.Build();
            // On the first build the chart is not captured yet and picks up _options as its
            // parameter when it renders; later rebuilds are pushed to the live chart here.
            if (!(_chart is null))
                await _chart.UpdateOptionsAsync(false);
        }

        /// <summary>
        /// A key for one region and one faction, or one matching the active splits, gets the full
        /// "Region Faction" label. A partial split shows only the split dimension, and no split
        /// gives "All Combined".
        /// </summary>
        private string GetSeriesName(RegionAndFaction regionFaction)
        {
            // utility method to save up some lines
            string CompleteName() => $"{regionFaction.Region.GetDisplayName()} {regionFaction.Faction.GetDisplayName()}";

            if (regionFaction.Region.IsSingleRegion())
            {
                if (SplitFactions || regionFaction.Faction.IsSingleFaction())
                    return CompleteName();
                return regionFaction.Region.GetDisplayName();
            }
            // Reached only when the region is not single, so the IsSingleRegion test below is
            // always false here and the label depends on SplitRegions alone.
            if (regionFaction.Faction.IsSingleFaction())
            {
                if (SplitRegions || regionFaction.Region.IsSingleRegion())
                    return CompleteName();
                return regionFaction.Faction.GetDisplayName();
            }
            if (SplitRegions && SplitFactions)
                return CompleteName();
            if (SplitRegions)
                return regionFaction.Region.GetDisplayName();
            if (SplitFactions)
                return regionFaction.Faction.GetDisplayName();
            return "All Combined";
        }

        private void OnChartReady()
        {
            // Nothing resets this flag, so later option rebuilds do not bring the spinner back
            // unless Loading is set.
            _chartReady = true;
        }
    }
}
