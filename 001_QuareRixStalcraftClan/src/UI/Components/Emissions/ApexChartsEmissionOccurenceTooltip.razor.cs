/*
 * Renders the tooltip for one emission point on an ApexCharts chart, reusing ApexCharts' tooltip
 * CSS classes so it matches the chart's own tooltips. A title row names the emission's region,
 * with a colored marker in front of it when SeriesColor is given. Below that, a series group shows
 * the start time in long form and an end time in relative form. When TimeSincePreviousEmission is
 * supplied, a divider and that gap, formatted at high precision, follow. All markup is written
 * directly with RenderTreeBuilder.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Emissions
{
    public class ApexChartsEmissionOccurenceTooltip : ComponentBase
    {
        [Parameter, EditorRequired]
        public EmissionInfo Emission { get; init; }
        [Parameter]
        public TimeSpan? TimeSincePreviousEmission { get; init; }
        [Parameter]
        public string? SeriesColor { get; init; }
        /// <summary>
        /// Inline CSS for the title marker. It is only applied when SeriesColor is non-blank, so a
        /// null color never produces an empty background-color rule.
        /// </summary>
        private string? MarkerStyle => $"background-color: {SeriesColor}; display: inline-block; vertical-align: text-top;";

        [Inject]
        private ITimePeriodFormatter TimePeriodFormatter { get; set; }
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
        /// Each sequence number is a fixed literal tied to its source position. Blazor's diff uses
        /// these numbers to match frames between renders, and the optional blocks keep their own
        /// numbers, so showing or hiding them does not shift the frames that follow.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // title line with optional series marker
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "apexcharts-tooltip-title");
            builder.AddAttribute(2, "style", "font-size: 12px;");
            // A color that is null, empty or only whitespace counts as absent, and no marker span
            // is rendered.
            if (!string.IsNullOrWhiteSpace(SeriesColor))
            {
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "class", "apexcharts-tooltip-marker");
                builder.AddAttribute(5, "style", MarkerStyle);
                builder.CloseElement();
            }
            builder.AddContent(6, "    Emission on ");
            builder.AddContent(7, Emission.Region.GetDisplayName());
            builder.CloseElement();

            // series group
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "apexcharts-tooltip-series-group apexcharts-active");
            builder.AddAttribute(11, "style", "order: 1; display: flex; text-align: center;");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "apexcharts-tooltip-text");
            builder.AddAttribute(14, "style", "font-size: 12px;");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "apexcharts-tooltip-y-group");
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "apexcharts-tooltip-text-y-value");
            builder.AddAttribute(19, "style", "margin-left: 0;");
            builder.AddContent(20, TimestampFormatter.Format(Emission.StartTimestamp, TimestampFormat.LongDateTime));
            builder.CloseElement();
            builder.AddMarkupContent(21, "<br>");
            builder.OpenElement(22, "span");
            builder.AddAttribute(23, "class", "apexcharts-tooltip-text-y-label");
            // The label depends only on whether EndTimestamp is set: it reads "Ended" once the
            // emission has a recorded end and "Ends" otherwise.
            builder.AddContent(24, Emission.EndTimestamp.HasValue ? "Ended" : "Ends");
            builder.AddContent(25, " ");
            // The end time shown comes from an EmissionTimer built from the start timestamp alone
            // and is formatted in the relative medium-precision style.
            EmissionTimer timer = new EmissionTimer(Emission.StartTimestamp);
            builder.AddContent(26, TimestampFormatter.Format(timer.EndTime, TimestampFormat.RelativeMediumPrecision));
            builder.CloseElement();
            builder.CloseElement();

            // The divider and the gap section appear only when the parent passes a value, for
            // example when an earlier emission exists to measure from.
            if (TimeSincePreviousEmission.HasValue)
            {
                builder.OpenComponent<MudDivider>(27);
                builder.AddComponentParameter(28, "DividerType", DividerType.Middle);
                builder.CloseComponent();
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "apexcharts-tooltip-y-group");
                builder.AddMarkupContent(32, "<span class=\"apexcharts-tooltip-text-y-label\">Time Since Previous Emission: </span><br>");
                builder.OpenElement(33, "span");
                builder.AddAttribute(34, "class", "apexcharts-tooltip-text-y-value");
                builder.AddAttribute(35, "style", "margin-left: 0;");
                builder.AddContent(36, TimePeriodFormatter.Format(TimeSincePreviousEmission.Value, TimePeriodFormat.HighPrecision));
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the tooltip-text div opened at sequence 12 and then the series group opened
            // at sequence 9; the y-group was already closed above.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
