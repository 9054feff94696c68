// Stand-in for the Blazor-ApexCharts package (not served here): the chart component. The chart
// renderer is not rebuilt; this renders a box holding its series (each a small table, see
// ApexPointSeries) and raises OnRendered after the first render.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ApexCharts
{
    /// <summary>A chart; its series are given as ChildContent.</summary>
    public class ApexChart<TItem> : ComponentBase where TItem : class
    {
        private readonly List<ApexPointSeries<TItem>> _series = new List<ApexPointSeries<TItem>>();

        [Parameter]
        public ApexChartOptions<TItem> Options { get; set; }
        [Parameter]
        public XAxisType? XAxisType { get; set; }
        [Parameter]
        public Func<decimal, string> FormatYAxisLabel { get; set; }
        /// <summary>Raised once, after the chart has first rendered.</summary>
        [Parameter]
        public EventCallback OnRendered { get; set; }
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        /// <summary>Point tooltip template; the stand-in shows no tooltips.</summary>
        [Parameter]
        public RenderFragment<HoverData<TItem>> ApexPointTooltip { get; set; }

        /// <summary>Re-renders the chart and its series with the current options and items.</summary>
        public Task UpdateOptionsAsync(bool redrawPaths, bool animate = true, bool updateSyncedCharts = true, ZoomOptions zoom = null)
        {
            return InvokeAsync(StateHasChanged);
        }

        internal int AddSeries(ApexPointSeries<TItem> series)
        {
            this._series.Add(series);
            return this._series.Count - 1;
        }

        internal void RemoveSeries(ApexPointSeries<TItem> series)
        {
            this._series.Remove(series);
        }

        internal int IndexOf(ApexPointSeries<TItem> series)
        {
            return this._series.IndexOf(series);
        }

        /// <summary>The series colour from Options.Colors, by series index.</summary>
        internal string GetSeriesColor(int index)
        {
            List<string> colors = Options?.Colors;
            return colors is null || index < 0 || index >= colors.Count ? null : colors[index];
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "apexcharts-standin");
            builder.AddAttribute(2, "style", Options?.Chart?.Height is object height ? $"min-height: {height}" : null);
            builder.OpenComponent<CascadingValue<ApexChart<TItem>>>(3);
            builder.AddComponentParameter(4, "Value", this);
            builder.AddComponentParameter(5, "IsFixed", true);
            builder.AddComponentParameter(6, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
                await OnRendered.InvokeAsync();
        }
    }
}
