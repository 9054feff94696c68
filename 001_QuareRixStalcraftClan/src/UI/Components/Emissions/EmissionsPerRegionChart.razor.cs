/*
 * Draws a polar area chart with one slice per region, sized by how many of the given emissions
 * fall in that region. On the client, OnInitialized builds the chart options once. BuildRenderTree
 * shows a spinner alongside the chart, which stays hidden while IsLoading holds. OnChartReady and
 * OnParametersSetAsync share _lastEmissions to track which Emissions the chart has shown, and
 * later changes make the captured chart reload its options.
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
    public class EmissionsPerRegionChart : ComponentBase
    {
        private bool _chartReady;

        private ApexCharts.ApexChart<EmissionInfo> _chart;
        private ApexCharts.ApexChartOptions<EmissionInfo> _options;
        /// <summary>
        /// The Emissions value the chart is known to show, compared in OnParametersSetAsync to
        /// decide whether the chart must update.
        /// </summary>
        private IEnumerable<EmissionInfo> _lastEmissions;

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
        public IEnumerable<EmissionInfo> Emissions { get; set; }
        [Parameter]
        public MudBlazor.Color LoadingColor { get; init; } = MudBlazor.Color.Primary;
        [Parameter]
        public bool Loading { get; init; }
        /// <summary>
        /// _lastEmissions is set when the chart first renders with data, or in OnParametersSetAsync
        /// after the chart reference exists, so the spinner stays until the chart has rendered.
        /// </summary>
        private bool IsLoading => Loading || _lastEmissions == null || !_chartReady;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsLoading)
            {
                builder.OpenComponent<MudBlazor.MudProgressCircular>(0);
                builder.AddComponentParameter(1, "Indeterminate", true);
                builder.AddComponentParameter(2, "Color", LoadingColor);
                builder.AddComponentParameter(3, "Style", "height: 296px; width: 296px; padding: 50px;");
                builder.CloseComponent();
            }
            // The chart is rendered from the first client pass, which lets it fire OnRendered
            // while the spinner still shows.
            if (RenderLocation.IsClient)
            {
                builder.OpenComponent<Common.HiddenContent>(4);
                // The chart is hidden rather than left out, so it stays in the tree and can
                // render, call OnChartReady and end the loading state.
                builder.AddComponentParameter(5, "Hidden", IsLoading);
                builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<ApexCharts.ApexChart<EmissionInfo>>(7);
                    contentBuilder.AddComponentParameter(8, "Options", _options);
                    contentBuilder.AddComponentParameter(9, "XAxisType", ApexCharts.XAxisType.Category);
                    // With this component as receiver, the component re-renders after OnChartReady
                    // and IsLoading is checked again.
                    contentBuilder.AddComponentParameter(10, "OnRendered", EventCallback.Factory.Create(this, OnChartReady));
                    contentBuilder.AddComponentParameter(11, "ChildContent", (RenderFragment)(seriesBuilder =>
                    {
                        seriesBuilder.OpenComponent<ApexCharts.ApexPointSeries<EmissionInfo>>(12);
                        // Reads Emissions directly rather than _lastEmissions, so every re-render
                        // passes the current items.
                        seriesBuilder.AddComponentParameter(13, "Items", Emissions);
                        seriesBuilder.AddComponentParameter(14, "SeriesType", ApexCharts.SeriesType.PolarArea);
                        // Items are grouped by region display name, and YAggregate counts each
                        // group: three emissions in one region give that slice the value 3.
                        seriesBuilder.AddComponentParameter(15, "XValue", new Func<EmissionInfo, object>(e => e.Region.GetDisplayName()));
                        seriesBuilder.AddComponentParameter(16, "YAggregate", new Func<IEnumerable<EmissionInfo>, decimal?>(e => e.Count()));
                        seriesBuilder.AddComponentParameter(17, "ShowDataLabels", true);
                        // Slices follow the region value of each group's first item rather than
                        // the order of the input.
                        seriesBuilder.AddComponentParameter(18, "OrderBy", new Func<ApexCharts.DataPoint<EmissionInfo>, object>(e => e.Items.First().Region));
                        seriesBuilder.CloseComponent();
                    }));
                    contentBuilder.AddComponentReferenceCapture(19, value => _chart = (ApexCharts.ApexChart<EmissionInfo>)value);
                    contentBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // On the server _options stays null, and no chart is built there.
            if (RenderLocation.IsServer)
                return;

            Utilities.Charts.ApexChartOptionsBuilder<EmissionInfo> builder = new Utilities.Charts.ApexChartOptionsBuilder<EmissionInfo>()
                .WithHeight("330px")
                .WithNoStroke()
                .WithLegend(builder =>
                {
                    builder.ShowAlways()
                        .WithFormat(Utilities.Charts.ApexChartsLegendFormatter.SeriesNameWithValue);
                });
            _options = builder.Build();
            // An instance is created if the builder left DataLabels null, so the formatter can be
            // set on it.
            _options.DataLabels ??= new ApexCharts.DataLabels();
            _options.DataLabels.Formatter = Utilities.Charts.ApexChartsDataLabelFormatter.ValueWithDecimalsPlusPercent(0, 2);
        }

        protected override async Task OnParametersSetAsync()
        {
            // Nothing happens until the chart reference exists. The first client parameter pass
            // therefore leaves _lastEmissions null; the chart's first render records them.
            if (_chart != null && RenderLocation.IsClient && !Emissions.Same(_lastEmissions))
            {
                // Recorded before the update call, so later passes compare against the value now
                // being pushed.
                _lastEmissions = Emissions;
                await _chart.UpdateOptionsAsync(false, true, false);
            }
            await base.OnParametersSetAsync();
        }

        private void OnChartReady()
        {
            // This ends IsLoading, as long as Loading is false and _lastEmissions is set.
            _chartReady = true;
            // The first render already shows the current Emissions, so record them as pushed.
            _lastEmissions ??= Emissions;
        }
    }
}
