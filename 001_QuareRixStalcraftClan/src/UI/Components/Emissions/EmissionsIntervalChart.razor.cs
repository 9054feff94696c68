/*
 * Plots, per region, the time between consecutive emissions as a scatter chart over each
 * emission's start time. On the client, OnParametersSetAsync builds the gap series from Emissions,
 * filtered by Region, and rebuilds the chart options. BuildRenderTree then renders a spinner
 * beside an ApexChart that stays hidden until its OnRendered callback sets _chartReady. The chart
 * is built only once _lastSeriesData exists, so the series data, options and captured chart
 * reference link these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Components.Emissions
{
    public class EmissionsIntervalChart : ComponentBase
    {
        /// <summary>
        /// Days capped at 30; it is used only in the change check below.
        /// </summary>
        private int _days;
        private bool _chartReady;

        private ApexCharts.ApexChart<TimeBetweenEmissions> _chart;
        private ApexCharts.ApexChartOptions<TimeBetweenEmissions> _options;

        /// <summary>
        /// Values from the last rebuild, compared on each parameter pass so the series and options
        /// are not recomputed when nothing tracked has changed.
        /// </summary>
        private int _lastDays;
        private StalcraftRegion? _lastRegion;
        private int _lastDataCount;
        private IDictionary<StalcraftRegion, IEnumerable<TimeBetweenEmissions>> _lastSeriesData;

        [Inject]
        private ITimePeriodFormatter TimePeriodFormatter { get; set; }
        [Inject]
        private ITimestampFormatter TimestampFormatter { get; set; }
        [Inject]
        private IUserContext UserContext { get; set; }
        [Inject]
        private IRenderLocation RenderLocation { get; set; }
        [Inject]
        private Utilities.ICdnUrlResolver CdnUrlResolver { get; set; }
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; }

        [Parameter]
        [EditorRequired]
        public IReadOnlyDictionary<StalcraftRegion, IEnumerable<EmissionInfo>> Emissions { get; set; }
        [Parameter]
        public StalcraftRegion? Region { get; init; }
        [Parameter]
        [EditorRequired]
        public int Days { get; set; }
        [Parameter]
        public MudBlazor.Color LoadingColor { get; init; } = MudBlazor.Color.Primary;
        [Parameter]
        public bool Loading { get; init; }
        private bool IsLoading => Loading || _options == null || !_chartReady;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The spinner sits beside the hidden chart rather than replacing it, so the chart can
            // render off screen while the spinner shows.
            if (!_chartReady || _lastSeriesData == null)
            {
                builder.OpenComponent<MudBlazor.MudProgressCircular>(0);
                builder.AddComponentParameter(1, "Indeterminate", true);
                builder.AddComponentParameter(2, "Color", LoadingColor);
                builder.AddComponentParameter(3, "Style", "height: 309px; width: 309px; padding: 55px;");
                builder.CloseComponent();
            }
            // During server rendering, or before any series data exist, only the spinner is
            // emitted.
            if (RenderLocation.IsClient && _lastSeriesData != null)
            {
                builder.OpenComponent<Common.HiddenContent>(4);
                builder.AddComponentParameter(5, "Hidden", !_chartReady);
                builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<ApexCharts.ApexChart<TimeBetweenEmissions>>(7);
                    contentBuilder.AddComponentParameter(8, "FormatYAxisLabel", new Func<decimal, string>(FormatIntervalValue));
                    contentBuilder.AddComponentParameter(9, "XAxisType", ApexCharts.XAxisType.Datetime);
                    contentBuilder.AddComponentParameter(10, "Options", _options);
                    // This component is the receiver, so invoking the callback re-renders it once
                    // _chartReady is set, which removes the spinner and unhides the chart.
                    contentBuilder.AddComponentParameter(11, "OnRendered", EventCallback.Factory.Create(this, OnChartReady));
                    contentBuilder.AddComponentParameter(12, "ChildContent", (RenderFragment)(seriesBuilder =>
                    {
                        foreach (KeyValuePair<StalcraftRegion, IEnumerable<TimeBetweenEmissions>> series in _lastSeriesData)
                        {
                            seriesBuilder.OpenComponent<ApexCharts.ApexPointSeries<TimeBetweenEmissions>>(13);
                            seriesBuilder.AddComponentParameter(14, "Items", series.Value);
                            seriesBuilder.AddComponentParameter(15, "SeriesType", ApexCharts.SeriesType.Scatter);
                            seriesBuilder.AddComponentParameter(16, "Name", series.Key.GetDisplayName());
                            // The Y value is the gap in seconds, which matches the axis bounds set
                            // in OnParametersSetAsync and the input of FormatIntervalValue; a 1 h
                            // 30 min gap plots at 5400.
                            seriesBuilder.AddComponentParameter(17, "YValue", new Func<TimeBetweenEmissions, decimal?>(e => (decimal)e.TimeSincePreviousEmission.TotalSeconds));
                            seriesBuilder.AddComponentParameter(18, "XValue", new Func<TimeBetweenEmissions, object>(e => e.Emission.StartTimestamp));
                            // Keys each series by its region, so diffing keeps one series
                            // component per region even as the Region filter adds or drops
                            // regions.
                            seriesBuilder.SetKey(series.Key);
                            seriesBuilder.CloseComponent();
                        }
                    }));
                    contentBuilder.AddComponentParameter(19, "ApexPointTooltip", new RenderFragment<ApexCharts.HoverData<TimeBetweenEmissions>>(context => tooltipBuilder =>
                    {
                        // Shows the first item of the hovered point, coloured with the chart
                        // colour at that series' index.
                        TimeBetweenEmissions point = context.DataPoint.Items.First();
                        tooltipBuilder.OpenComponent<ApexChartsEmissionOccurenceTooltip>(20);
                        tooltipBuilder.AddComponentParameter(21, "Emission", point.Emission);
                        tooltipBuilder.AddComponentParameter(22, "TimeSincePreviousEmission", (TimeSpan?)point.TimeSincePreviousEmission);
                        tooltipBuilder.AddComponentParameter(23, "SeriesColor", context.Chart.Options.Colors[context.SeriesIndex]);
                        tooltipBuilder.CloseComponent();
                    }));
                    contentBuilder.AddComponentReferenceCapture(24, value => _chart = (ApexCharts.ApexChart<TimeBetweenEmissions>)value);
                    contentBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
        
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            
            _days = Math.Min(Days, 30);
            
            // Server rendering computes nothing, so the component stays in its spinner state
            // there.
            if (RenderLocation.IsServer)
                return;
            if (Emissions == null)
                return;

            // Only the total item count is compared, so replacing emissions with the same number
            // of items does not trigger a rebuild.
            int dataCount = Emissions.Sum(kvp => kvp.Value.Count());
            if (_lastDays == _days && _lastRegion == Region && dataCount == _lastDataCount)
                return;

            _lastDays = _days;
            _lastRegion = Region;
            _lastDataCount = dataCount;
            // Must run before the Y axis bound below, which reads _lastSeriesData.
            _lastSeriesData = GetTimesBetweenEmissions();

            Utilities.Charts.ApexChartOptionsBuilder<TimeBetweenEmissions> builder = new Utilities.Charts.ApexChartOptionsBuilder<TimeBetweenEmissions>()
                .WithHeight("300px")
                .EnableZoom(true)
                .WithToolbar(builder =>
                {
                    builder.WithZoom(true, true, true, true);
                })
                .WithLegend(null)
                // disable stroke - it causes parts of the chart to be cut off, especially on the bottom axis
                .WithStroke(null)
                .AddYAxis(builder =>
                {
                    // The axis spans zero to the largest gap in seconds; with no gaps,
                    // DefaultIfEmpty supplies zero, so Max is never called on an empty sequence.
                    builder.WithMinValue(decimal.Zero)
                        .WithMaxValue((decimal)_lastSeriesData.Values.SelectMany(v => v).Select(s => s.TimeSincePreviousEmission).DefaultIfEmpty(TimeSpan.Zero).Max().TotalSeconds);
                });
            _options = builder.Build();
            // On the first pass no chart exists yet, and it picks up _options when it first
            // renders; later passes tell the existing chart to reload its options.
            if (_chart != null)
                await _chart.UpdateOptionsAsync(false, true, false);
        }

        /// <summary>
        /// Region is treated as a flag set: a null Region keeps every region, otherwise only
        /// regions whose flag it contains. Each kept region maps to its gap array.
        /// </summary>
        private Dictionary<StalcraftRegion, IEnumerable<TimeBetweenEmissions>> GetTimesBetweenEmissions()
            => Emissions.Where(e => !Region.HasValue || Region.Value.HasFlagFast(e.Key))
                .ToDictionary(e => e.Key, e => GetTimesBetweenEmissions(e.Key).AsEnumerable());

        private TimeBetweenEmissions[] GetTimesBetweenEmissions(StalcraftRegion region)
        {
            EmissionInfo[] emissions = Emissions[region].ToArray();
            // n emissions give n - 1 gaps; a region with no emissions gives no gaps.
            TimeBetweenEmissions[] results = new TimeBetweenEmissions[Math.Max(0, emissions.Length - 1)];
            for (int i = 0; i < results.Length; i++)
            {
                EmissionInfo emission = emissions[i];
                EmissionInfo nextEmission = emissions[i + 1];
                // Emissions come newest first, so each gap is stored on the later emission of the pair; the result is reversed,
                // so the order is the opposite of the input order.
                TimeSpan timeBetween = emission.TimeBetween(nextEmission);

                // For input [A, B, C], the loop yields entries for A and B, which are reversed to
                // [B, A]; C never gets a point of its own.
                results[i] = new TimeBetweenEmissions(emission, timeBetween);
            }
            return results.Reverse().ToArray();
        }

        private string FormatIntervalValue(decimal value)
        {
            // The value is in seconds. 5400 gives TotalHours 1.5 and prints "1h 30min"; zero takes
            // the else branch and prints "0min".
            TimeSpan interval = TimeSpan.FromSeconds((double)value);
            if (interval.TotalHours > 0)
                return $"{(int)interval.TotalHours:0}h {interval.Minutes:00}min";
            else
                return $"{interval.Minutes}min";
        }

        private void OnChartReady()
        {
            _chartReady = true;
        }

        /// <summary>
        /// One chart point: an emission paired with the gap computed against the next emission in
        /// the input.
        /// </summary>
        private record TimeBetweenEmissions(
            EmissionInfo Emission,
            TimeSpan TimeSincePreviousEmission);
    }
}
