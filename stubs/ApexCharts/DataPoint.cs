// Stand-in for the Blazor-ApexCharts package (not served here): one point of a series and what a
// point tooltip receives.
namespace ApexCharts
{
    /// <summary>One point of a series: its X, its Y and the items it was computed from.</summary>
    public class DataPoint<TItem> where TItem : class
    {
        public object X { get; set; }
        public decimal? Y { get; set; }
        public IEnumerable<TItem> Items { get; set; }
    }

    /// <summary>The point under the pointer, given to the ApexPointTooltip template.</summary>
    public class HoverData<TItem> where TItem : class
    {
        public ApexChart<TItem> Chart { get; set; }
        public DataPoint<TItem> DataPoint { get; set; }
        public int SeriesIndex { get; set; }
    }
}
