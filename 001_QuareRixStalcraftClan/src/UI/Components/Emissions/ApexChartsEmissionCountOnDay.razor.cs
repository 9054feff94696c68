/*
 * Renders the tooltip body for one day's emission count in an ApexCharts chart, reusing
 * ApexCharts' tooltip class names. The first div holds the date, shown through the injected
 * ITimestampFormatter as a short date. The second div holds an optional colored marker, then the
 * region's display name, the count and the word "emissions". Every value comes from the Data
 * parameter. SeriesColor decides whether the marker appears, and MarkerStyle builds its CSS from
 * the same string.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Globalization;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Components.Common;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Components.Emissions
{
    public class ApexChartsEmissionCountOnDay : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "apexcharts-tooltip-title");
            __builder.AddAttribute(2, "style", "font-size: 12px;");
            // TimestampFormatter is an injected service, so it is only available once the
            // component has been attached and rendered by the framework, not when the class is
            // built by hand.
            __builder.AddContent(3, TimestampFormatter.Format(Data.Date, TimestampFormat.ShortDate));
            __builder.CloseElement();
            __builder.AddMarkupContent(4, "\n");
            __builder.OpenElement(5, "div");
            __builder.AddAttribute(6, "class", "apexcharts-tooltip-series-group apexcharts-active");
            __builder.AddAttribute(7, "style", "order: 1; display: flex; text-align: center;");
            // A null, empty or whitespace-only SeriesColor drops the marker span entirely, so the
            // label starts flush left instead of leaving an empty colored box.
            if (!string.IsNullOrWhiteSpace(SeriesColor))
            {
                __builder.OpenElement(8, "span");
                __builder.AddAttribute(9, "class", "apexcharts-tooltip-marker");
                __builder.AddAttribute(10, "style", MarkerStyle);
                __builder.CloseElement();
            }
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "apexcharts-tooltip-text");
            __builder.AddAttribute(13, "style", "font-size: 12px;");
            __builder.OpenElement(14, "div");
            __builder.AddAttribute(15, "class", "apexcharts-tooltip-y-group");
            __builder.OpenElement(16, "span");
            __builder.AddAttribute(17, "class", "apexcharts-tooltip-text-y-label");
            // The region enum is shown through StalcraftRegionExtensions.GetDisplayName, and ": "
            // is appended inside the same label span so the separator shares its styling.
            __builder.AddContent(18, StalcraftRegionExtensions.GetDisplayName(Data.Region));
            __builder.AddContent(19, ": ");
            __builder.CloseElement();
            __builder.AddMarkupContent(20, "\n            ");
            __builder.OpenElement(21, "span");
            __builder.AddAttribute(22, "class", "apexcharts-tooltip-text-y-value");
            __builder.AddContent(23, Data.Count.ToString());
            __builder.CloseElement();
            __builder.AddMarkupContent(24, "\n            ");
            // The trailing word is fixed markup, so it is not localized and reads "emissions" even
            // for a count of 1.
            __builder.AddMarkupContent(25, "<span class=\"apexcharts-tooltip-text-y-label\"> emissions</span>");
            // These three closes end the y-group, the tooltip-text div and the series-group div,
            // in that order, matching the three opens above.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Data has no null check: BuildRenderTree reads its Date, Region and Count directly, so it
        /// must be supplied before the first render.
        /// </summary>
        [Parameter, EditorRequired]
        public EmissionsPerRegionPerDayChart.EmissionCount Data { get; init; }
        [Parameter]
        public string SeriesColor { get; init; }

        /// <summary>
        /// SeriesColor is inserted into the CSS as is; for "#ff0000" the result is
        /// "background-color: #ff0000; display: inline-block; vertical-align: text-top;".
        /// </summary>
        private string MarkerStyle => "background-color: " + SeriesColor + "; display: inline-block; vertical-align: text-top;";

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
    }
}
