/*
 * Wraps an ApexCharts line chart for one numeric property of clan snapshots and shows a spinner
 * until the chart is usable. On the client, OnParametersSet builds _options from the axis range,
 * tick count, color, curve type and tooltip format; on the server it skips this, so _options stays
 * null. BuildRenderTree shows the spinner while IsLoading. On the client it also renders the chart
 * inside HiddenContent, hidden while loading, so the chart still renders and raises OnRendered.
 * OnChartReady then sets _chartReady, which ends the loading state.
 */
using ApexCharts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using System.Collections.Generic;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.Charts;

namespace QuareRix.StalcraftClan.UI.Components.Clans.Stats
{
    public class SingleClanHistoricalChart : ComponentBase
    {
        /// <summary>
        /// Null until the first client-side OnParametersSet; it is rebuilt on every later parameter
        /// set.
        /// </summary>
        private ApexChartOptions<ClanHistoricalDataInfo> _options = null!;
        /// <summary>
        /// Set by the chart's OnRendered callback and never reset in this class.
        /// </summary>
        private bool _chartReady = false;

        [Inject]
        private ITimestampFormatter Formatter { get; set; } = null!;
        [Inject]
        private IUserContext UserContext { get; set; } = null!;
        [Inject]
        private IRenderLocation RenderLocation { get; set; } = null!;
        [Inject]
        private ICdnUrlResolver CdnUrlResolver { get; set; } = null!;
        [Inject]
        private ITypedAuthorizationService AuthService { get; set; } = null!;

        [Parameter]
        [EditorRequired]
        public IEnumerable<ClanHistoricalDataInfo> SeriesData { get; init; } = null!;

        [Parameter]
        public int Ticks { get; init; } = 30;
        [Parameter]
        [EditorRequired]
        public int Max { get; init; } = 100;
        [Parameter]
        [EditorRequired]
        public string DataLabel { get; init; } = null!;
        [Parameter]
        public Curve CurveType { get; init; } = Curve.Stepline;

        [Parameter]
        [EditorRequired]
        public Func<ClanHistoricalDataInfo, decimal> ValueSelector { get; init; } = null!;
        [Parameter]
        public string? TooltipValueFormatter { get; init; } = null;

        [Parameter]
        public bool Loading { get; init; } = false;
        [Parameter]
        public Color LoadingColor { get; init; } = Color.Primary;

        [Parameter]
        public int Min { get; init; } = 0;
        [Parameter]
        public string OverrideColor { get; init; } = null!;

        /// <summary>
        /// Stays true for the whole server render because _options is never built there. On the
        /// client it stays true until the chart has fired OnRendered, or while the parent passes
        /// Loading.
        /// </summary>
        private bool IsLoading => Loading || _options is null || !_chartReady;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsLoading)
            {
                builder.OpenComponent<MudProgressCircular>(0);
                builder.AddComponentParameter(1, nameof(MudProgressCircular.Indeterminate), true);
                builder.AddComponentParameter(2, nameof(MudProgressCircular.Color), LoadingColor);
                builder.AddComponentParameter(3, nameof(MudProgressCircular.Style), "height: 309px; width: 309px; padding: 55px;");
                builder.CloseComponent();
            }
            // On the server no chart is emitted at all, only the spinner.
            if (RenderLocation.IsClient)
            {
                builder.OpenComponent<HiddenContent>(4);
                builder.AddComponentParameter(5, "Hidden", IsLoading);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderChart);
                builder.CloseComponent();
            }
        }

        private void RenderChart(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ApexChart<ClanHistoricalDataInfo>>(0);
            // Y-axis labels are formatted with no decimals, e.g. 2.6 is shown as "3".
            builder.AddComponentParameter(1, "FormatYAxisLabel", new Func<decimal, string>(e => e.ToString("0")));
            builder.AddComponentParameter(2, "XAxisType", (XAxisType?)XAxisType.Datetime);
            builder.AddComponentParameter(3, "Options", _options);
            // Because the callback is created with this component as receiver, invoking it
            // re-renders this component after OnChartReady. That second render hides the spinner
            // and unhides the chart.
            builder.AddComponentParameter(4, "OnRendered", EventCallback.Factory.Create(this, OnChartReady));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderSeries);
            builder.CloseComponent();
        }

        private void RenderSeries(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ApexPointSeries<ClanHistoricalDataInfo>>(0);
            builder.AddComponentParameter(1, "Items", SeriesData);
            builder.AddComponentParameter(2, "SeriesType", SeriesType.Line);
            builder.AddComponentParameter(3, "Name", DataLabel);
            // Adapts the non-nullable selector to the nullable decimal that the point series
            // expects.
            builder.AddComponentParameter(4, "YValue", new Func<ClanHistoricalDataInfo, decimal?>(e => ValueSelector(e)));
            // Uses the date part of LocalTimestamp, matching the container's per-day grouping, so
            // each point sits at the start of its day.
            builder.AddComponentParameter(5, "XValue", new Func<ClanHistoricalDataInfo, object>(e => e.LocalTimestamp.Date));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // only render data on client
            if (RenderLocation.IsServer)
                return;

            _options = new ApexChartOptionsBuilder<ClanHistoricalDataInfo>()
                .AddYAxis(builder => builder.WithMaxValue(Max).WithMinValue(Min).WithTicks(Math.Min(Ticks, 10)).DisableNiceScaling())
                .WithColors(OverrideColor)
                .WithStroke(builder => builder.WithCurveType(CurveType))
                .WithTooltip(builder => builder
                    .WithYTooltip(yBuilder => yBuilder.WithFormat(TooltipValueFormatter)))
                .Build();

            base.OnParametersSet();
        }

        private void OnChartReady()
        {
            _chartReady = true;
        }
    }
}
