/*
 * Draws a pie chart that totals a chosen statistic per faction and shows a spinner until the chart
 * has rendered with data. OnInitialized builds fixed ApexCharts options once on the client, and
 * BuildRenderTree renders the chart hidden while loading. OnChartReady marks the chart ready and
 * records the Stats it first showed. Later parameter sets compare Stats against that record and,
 * when they differ, tell the live chart to update instead of rebuilding the component.
 */
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.UI.Utilities.Charts;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ApexCharts;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    public class ClansPerFactionChart : ComponentBase
    {
        /// <summary>
        /// Filled by the reference capture in BuildRenderTree. While it is null,
        /// OnParametersSetAsync skips updates, because the first render shows the current Stats
        /// anyway.
        /// </summary>
        private ApexChart<RegionFactionClanStatisticsInfo> _chart = null!;
        private ApexChartOptions<RegionFactionClanStatisticsInfo> _options = null!;
        /// <summary>
        /// Null means the chart has not received data yet. This keeps IsLoading true until the
        /// chart has first rendered with data or a parameter set has pushed data into it.
        /// </summary>
        private IEnumerable<RegionFactionClanStatisticsInfo>? _lastStats = null!;
        private bool _chartReady = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsLoading)
            {
                builder.OpenComponent(0, typeof(MudProgressCircular));
                builder.AddComponentParameter(1, "Indeterminate", true);
                builder.AddComponentParameter(2, "Color", LoadingColor);
                builder.AddComponentParameter(3, "Style", "height: 296px; width: 296px; padding: 50px;");
                builder.CloseComponent();
            }
            // The chart renders hidden during loading so that its OnRendered callback can fire.
            // IsLoading depends on that callback, so leaving the chart out would keep the spinner
            // up.
            if (RenderLocation.IsClient)
            {
                builder.OpenComponent(4, typeof(HiddenContent));
                builder.AddComponentParameter(5, "Hidden", IsLoading);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(__builder =>
                {
                    __builder.OpenComponent(7, typeof(ApexChart<RegionFactionClanStatisticsInfo>));
                    __builder.AddComponentParameter(8, "Options", _options);
                    __builder.AddComponentParameter(9, "XAxisType", (ApexCharts.XAxisType?)ApexCharts.XAxisType.Category);
                    __builder.AddComponentParameter(10, "OnRendered", EventCallback.Factory.Create(this, OnChartReady));
                    __builder.AddAttribute(11, "ChildContent", (RenderFragment)(__builder2 =>
                    {
                        __builder2.OpenComponent<ApexPointSeries<RegionFactionClanStatisticsInfo>>(12);
                        __builder2.AddComponentParameter(13, "Items", Stats);
                        __builder2.AddComponentParameter(14, "SeriesType", SeriesType.Pie);
                        __builder2.AddComponentParameter(15, "XValue", (Func<RegionFactionClanStatisticsInfo, object>)(e => e.Faction.GetDisplayName()));
                        // Items that share an XValue (the faction display name) form one slice
                        // whose size is the sum of ValueSelector over them. For example, two
                        // region rows with 40 and 25 for the same faction give a slice of 65.
                        __builder2.AddComponentParameter(16, "YAggregate", (Func<IEnumerable<RegionFactionClanStatisticsInfo>, decimal?>)(e => e.Sum(s => ValueSelector(s))));
                        __builder2.AddComponentParameter(17, "ShowDataLabels", true);
                        __builder2.AddComponentParameter(18, "PointColor", (Func<RegionFactionClanStatisticsInfo, string>)(e => FactionColors.GetHtmlColorCodeForFaction(e.Faction)));
                        // Slices are ordered by the faction value of the first item in each group,
                        // not by the display name.
                        __builder2.AddComponentParameter(19, "OrderBy", (Func<DataPoint<RegionFactionClanStatisticsInfo>, object>)(e => e.Items.First().Faction));
                        __builder2.CloseComponent();
                    }));
                    __builder.AddComponentReferenceCapture(20, __value => _chart = (ApexCharts.ApexChart<QuareRix.StalcraftClan.Clans.RegionFactionClanStatisticsInfo>)__value);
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

        [Parameter]
        public Color LoadingColor { get; init; } = Color.Primary;

        [Parameter, EditorRequired]
        public IEnumerable<RegionFactionClanStatisticsInfo> Stats { get; set; }
        [Parameter, EditorRequired]
        public Func<RegionFactionClanStatisticsInfo, decimal> ValueSelector { get; init; }
        [Parameter]
        public bool Loading { get; init; }
        /// <summary>
        /// On the server neither _lastStats nor _chartReady is ever set, so only the spinner
        /// renders there.
        /// </summary>
        private bool IsLoading => Loading || _lastStats is null || !_chartReady;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Options are created once and never rebuilt; data changes reach the chart through
            // UpdateOptionsAsync in OnParametersSetAsync instead.
            if (RenderLocation.IsServer)
                return;

            ApexChartOptionsBuilder<RegionFactionClanStatisticsInfo> optionsBuilder = new ApexChartOptionsBuilder<RegionFactionClanStatisticsInfo>()
                .WithHeight("330px")
                .WithNoStroke()
                .WithLegend(builder => builder
                    .ShowAlways()
                    .WithFormat(ApexChartsLegendFormatter.SeriesNameWithValue));

            _options = optionsBuilder.Build();
            // Creates DataLabels if the built options have none, so that setting Formatter cannot
            // dereference null.
            _options.DataLabels ??= new();
            // Each label shows the whole-number value plus its share of the pie to two decimals.
            _options.DataLabels.Formatter = ApexChartsDataLabelFormatter.ValueWithDecimalsPlusPercent(decimals: 0, percentDecimals: 2);
        }

        protected override async Task OnParametersSetAsync()
        {
            // update the chart with new data - avoids reloading the entire component
            if (!(_chart is null) && RenderLocation.IsClient)
            {
                if (!Stats!.Same(_lastStats!))
                {
                    _lastStats = Stats;
                    // Pushes the changed data into the rendered chart in place.
                    await _chart.UpdateOptionsAsync(false, true);
                }
            }
            await base.OnParametersSetAsync();
        }

        private void OnChartReady()
        {
            _chartReady = true;
            // The first render already shows the current Stats, so record them as pushed.
            _lastStats ??= Stats;
        }
    }
}
