/*
 * Renders a bar chart of daily emission counts per region, using ApexCharts, only when the
 * component runs on the client. OnParametersSetAsync clamps the day range, filters regions, groups
 * emissions by local day into series data, and builds axis options. BuildRenderTree draws those
 * series and shows a spinner until the chart reports it has rendered. Data and options are rebuilt
 * only when the day range, region filter or total emission count changes.
 */
using ApexCharts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Charts;
using MudBlazorColor = MudBlazor.Color;

namespace QuareRix.StalcraftClan.UI.Components.Emissions
{
    public class EmissionsPerRegionPerDayChart : ComponentBase
    {
        /// <summary>
        /// One bar: the number of emissions in a region whose local start falls on Date.
        /// </summary>
        public record EmissionCount(StalcraftRegion Region, DateTime Date, int Count);

        [Parameter]
        public StalcraftRegion? Region { get; set; }
        [Parameter, EditorRequired]
        public IReadOnlyDictionary<StalcraftRegion, IEnumerable<EmissionInfo>> Emissions { get; set; }
        [Parameter, EditorRequired]
        public int Days { get; set; }
        [Parameter]
        public bool Loading { get; init; }
        [Parameter]
        public MudBlazorColor LoadingColor { get; init; } = MudBlazorColor.Primary;

        private bool IsLoading => Loading || _options == null || _chartReady == false;
        private bool IsSingleDay => _days <= 1;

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
        /// Effective day range: Days capped at 30.
        /// </summary>
        private int _days;
        /// <summary>
        /// Snapshot of the inputs used for the last rebuild, compared in OnParametersSetAsync to
        /// skip redundant work.
        /// </summary>
        private int _lastDays;
        private StalcraftRegion? _lastRegion;
        private int _lastDataCount;
        /// <summary>
        /// Null until the first rebuild on the client, so the chart is never rendered on the server
        /// or for a single day.
        /// </summary>
        private IDictionary<StalcraftRegion, IEnumerable<EmissionCount>> _lastSeriesData;
        /// <summary>
        /// Filled by the reference capture in BuildRenderTree and used to push new options to an
        /// already rendered chart.
        /// </summary>
        private ApexChart<EmissionCount> _chart = default!;
        private ApexChartOptions<EmissionCount> _options;
        /// <summary>
        /// Set by the chart's OnRendered callback; the chart stays hidden until then so the spinner
        /// shows instead.
        /// </summary>
        private bool _chartReady = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The spinner shows while the chart is not ready or there is no data, except for a
            // single day with no data, where nothing is shown.
            if ((!_chartReady || _lastSeriesData == null) && !(IsSingleDay && _lastSeriesData == null))
            {
                // Sequence numbers are fixed per source position, as Blazor's diffing requires;
                // reusing or reordering them would confuse updates.
                builder.OpenComponent<MudBlazor.MudProgressCircular>(0);
                builder.AddComponentParameter(1, "Indeterminate", true);
                builder.AddComponentParameter(2, "Color", LoadingColor);
                builder.AddComponentParameter(3, "Style", "height: 309px; width: 309px; padding: 55px;");
                builder.CloseComponent();
            }

            if (RenderLocation.IsClient && _lastSeriesData != null)
            {
                builder.OpenComponent<HiddenContent>(4);
                // The chart is mounted hidden rather than left out, so it can render and raise
                // OnRendered before it is shown.
                builder.AddComponentParameter(5, "Hidden", !_chartReady);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<ApexChart<EmissionCount>>(7);
                    content.AddComponentParameter(8, "FormatYAxisLabel", new Func<decimal, string>(e => e.ToString("0")));
                    content.AddComponentParameter(9, "XAxisType", (XAxisType?)XAxisType.Category);
                    content.AddComponentParameter(10, "Options", _options);
                    // An EventCallback created on this component re-renders it after OnChartReady
                    // runs, which removes the spinner and unhides the chart.
                    content.AddComponentParameter(11, "OnRendered", EventCallback.Factory.Create(this, OnChartReady));
                    content.AddAttribute(12, "ChildContent", (RenderFragment)(chart =>
                    {
                        foreach (KeyValuePair<StalcraftRegion, IEnumerable<EmissionCount>> series in _lastSeriesData)
                        {
                            chart.OpenComponent<ApexPointSeries<EmissionCount>>(13);
                            chart.AddComponentParameter(14, "Items", series.Value);
                            chart.AddComponentParameter(15, "SeriesType", SeriesType.Bar);
                            chart.AddComponentParameter(16, "Name", series.Key.GetDisplayName());
                            chart.AddComponentParameter(17, "YValue", new Func<EmissionCount, decimal?>(e => e.Count));
                            chart.AddComponentParameter(18, "XValue", new Func<EmissionCount, object>(e => TimestampFormatter.Format(e.Date, TimestampFormat.ShortDate)));
                            // Every point in a series gets the same sort key, so points are
                            // ordered by region.
                            chart.AddComponentParameter(19, "OrderBy", new Func<DataPoint<EmissionCount>, object>(e => series.Key));
                            // Keying by region lets Blazor match each series to its earlier
                            // instance when regions are added or removed.
                            chart.SetKey(series.Key);
                            chart.CloseComponent();
                        }
                    }));
                    content.AddAttribute(20, "ApexPointTooltip", (RenderFragment<HoverData<EmissionCount>>)(context => tooltip =>
                    {
                        tooltip.OpenComponent<ApexChartsEmissionCountOnDay>(21);
                        // Each point holds one EmissionCount, because BuildData yields one entry
                        // per region per day.
                        tooltip.AddComponentParameter(22, "Data", context.DataPoint.Items.First());
                        // The tooltip uses the color the chart gave this series.
                        tooltip.AddComponentParameter(23, "SeriesColor", context.Chart.Options.Colors[context.SeriesIndex]);
                        tooltip.CloseComponent();
                    }));
                    content.AddComponentReferenceCapture(24, value => _chart = (ApexChart<EmissionCount>)value);
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            _days = Math.Min(Days, 30);
            if (RenderLocation.IsServer)
                return;
            // The early returns leave _lastSeriesData unchanged, so on the server or for one day
            // no chart appears.
            if (IsSingleDay)  // we won't display a chart for a single day
                return;
            if (Emissions == null)
                return;
            // this should normally work quickly
            int dataCount = Emissions.Sum(kvp => kvp.Value.Count());
            // no need to update if nothing changed
            if (_lastDays == _days && _lastRegion == Region && dataCount == _lastDataCount)
                return;
            // Record the inputs before rebuilding so the next parameter set with the same values
            // returns early.
            _lastDays = _days;
            _lastRegion = Region;
            _lastDataCount = dataCount;
            _lastSeriesData = BuildData();
            // The Y axis runs from 0 to the largest daily count in any shown series, or to 0 when
            // there is no data.
            ApexChartOptionsBuilder<EmissionCount> builder = new ApexChartOptionsBuilder<EmissionCount>()
                .WithHeight("300px")
                .WithLegend(null)
                .EnableZoom(true)
                .WithToolbar(builder => builder.WithZoom(true, true, true, true))
                .WithNoStroke()
                .AddYAxis(builder => builder
                    .WithMinValue(0)
                    .WithMaxValue(_lastSeriesData.Values.SelectMany(e => e).Select(s => s.Count).DefaultIfEmpty(0).Max()));
            _options = builder.Build();
            // A chart that already exists does not pick up a new options object by itself, so it
            // is told to reapply the options.
            if (_chart != null)
                await _chart.UpdateOptionsAsync(false, true, false, null);
        }

        /// <summary>
        /// Keeps every region when Region is null; otherwise keeps the regions whose flag is set in
        /// Region.
        /// </summary>
        private IDictionary<StalcraftRegion, IEnumerable<EmissionCount>> BuildData()
            => Emissions
                .Where(e => Region is null || Region.Value.HasFlagFast(e.Key))
                .ToDictionary(e => e.Key, e => BuildData(e.Key));

        /// <summary>
        /// Counts one region's emissions per local day within the last _days days; days with no
        /// emissions get no entry.
        /// </summary>
        private IEnumerable<EmissionCount> BuildData(StalcraftRegion region)
        {
            IEnumerable<EmissionInfo> emissions = Emissions[region];
            // Midnight at the start of the window. For example, with _days 7 on the 15th, start is
            // the 9th at 00:00, so the 9th to the 15th are counted.
            DateTime start = DateTime.Now.AddDays(-_days + 1).Date;
            // Sorting newest first lets TakeWhile stop at the first emission before the window.
            // GroupBy keeps that newest-first order, and Reverse turns it into chronological order
            // for the X axis.
            return emissions
                .OrderByDescending(e => e.StartTimestamp)
                .TakeWhile(e => e.LocalStartTimestamp >= start)
                .GroupBy(e => e.LocalStartTimestamp.Date)
                .Select(e => new EmissionCount(region, e.Key, e.Count()))
                .Reverse()
                .ToArray();
        }

        private void OnChartReady()
            => _chartReady = true;
    }
}
