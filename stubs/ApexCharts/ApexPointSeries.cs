// Stand-in for the Blazor-ApexCharts package (not served here): a series of points. The chart
// renderer is not rebuilt; the points, computed from the items as a chart would plot them, are
// rendered as a small HTML table so the data can be read.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ApexCharts
{
    /// <summary>
    /// A series inside an ApexChart. With YAggregate the items are grouped by XValue and each group
    /// is one point; otherwise each item is one point with YValue as Y. Points are sorted by
    /// OrderBy, or by X on a datetime axis.
    /// </summary>
    public class ApexPointSeries<TItem> : ComponentBase, IDisposable where TItem : class
    {
        [CascadingParameter]
        private ApexChart<TItem> Owner { get; set; }

        [Parameter]
        public IEnumerable<TItem> Items { get; set; }
        [Parameter]
        public SeriesType SeriesType { get; set; }
        [Parameter]
        public string Name { get; set; }
        [Parameter]
        public Func<TItem, object> XValue { get; set; }
        [Parameter]
        public Func<TItem, decimal?> YValue { get; set; }
        [Parameter]
        public Func<IEnumerable<TItem>, decimal?> YAggregate { get; set; }
        [Parameter]
        public bool ShowDataLabels { get; set; }
        [Parameter]
        public Func<TItem, string> PointColor { get; set; }
        [Parameter]
        public Func<DataPoint<TItem>, object> OrderBy { get; set; }

        protected override void OnInitialized()
        {
            Owner?.AddSeries(this);
        }

        /// <summary>The points of this series, computed from Items.</summary>
        public IEnumerable<DataPoint<TItem>> GetDataPoints()
        {
            IEnumerable<TItem> items = Items ?? Enumerable.Empty<TItem>();
            IEnumerable<DataPoint<TItem>> points = YAggregate != null
                ? items.GroupBy(e => XValue?.Invoke(e))
                    .Select(e => new DataPoint<TItem>() { X = e.Key, Y = YAggregate(e), Items = e.ToArray() })
                : items.Select(e => new DataPoint<TItem>() { X = XValue?.Invoke(e), Y = YValue?.Invoke(e), Items = new[] { e } });
            if (OrderBy != null)
                return points.OrderBy(OrderBy).ToArray();
            if (Owner?.XAxisType == ApexCharts.XAxisType.Datetime)
                return points.OrderBy(e => e.X).ToArray();
            return points.ToArray();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            int index = Owner?.IndexOf(this) ?? -1;
            string color = Owner?.GetSeriesColor(index);
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "class", "apexcharts-standin-series");
            builder.AddAttribute(2, "data-series-type", SeriesType.ToString());
            builder.AddAttribute(3, "style", color is null ? null : $"border-left: 4px solid {color}");
            builder.OpenElement(4, "caption");
            builder.AddContent(5, Name ?? SeriesType.ToString());
            builder.CloseElement();
            builder.OpenElement(6, "tbody");
            foreach (DataPoint<TItem> point in GetDataPoints())
            {
                string pointColor = PointColor is null ? null : PointColor(point.Items.First());
                builder.OpenElement(7, "tr");
                builder.OpenElement(8, "th");
                builder.AddAttribute(9, "style", pointColor is null ? null : $"border-left: 4px solid {pointColor}");
                builder.AddContent(10, FormatX(point.X));
                builder.CloseElement();
                builder.OpenElement(11, "td");
                builder.AddContent(12, FormatY(point.Y));
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        private static string FormatX(object x)
        {
            if (x is DateTime date)
                return date.TimeOfDay == TimeSpan.Zero ? date.ToString("d", CultureInfo.CurrentCulture) : date.ToString("g", CultureInfo.CurrentCulture);
            return x?.ToString();
        }

        private string FormatY(decimal? y)
        {
            if (!y.HasValue)
                return null;
            return Owner?.FormatYAxisLabel is { } format ? format(y.Value) : y.Value.ToString(CultureInfo.CurrentCulture);
        }

        public void Dispose()
        {
            Owner?.RemoveSeries(this);
        }
    }
}
