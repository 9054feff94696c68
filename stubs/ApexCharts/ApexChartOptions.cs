// Stand-in for the Blazor-ApexCharts package (not served here): the option classes the client's
// options builder and charts set. They are only carried; the stand-in chart reads the height and
// the colours.
namespace ApexCharts
{
    /// <summary>Options of one chart.</summary>
    public class ApexChartOptions<TItem> where TItem : class
    {
        public Chart Chart { get; set; }
        public Theme Theme { get; set; }
        public Grid Grid { get; set; }
        public XAxis Xaxis { get; set; }
        public List<YAxis> Yaxis { get; set; }
        public Fill Fill { get; set; }
        public Tooltip Tooltip { get; set; }
        public Stroke Stroke { get; set; }
        public Legend Legend { get; set; }
        public DataLabels DataLabels { get; set; }
        /// <summary>Series colours, by series index.</summary>
        public List<string> Colors { get; set; }
    }

    public class Chart
    {
        /// <summary>A CSS length such as "300px".</summary>
        public object Height { get; set; }
        public string Background { get; set; }
        public string Group { get; set; }
        public Zoom Zoom { get; set; }
        public Toolbar Toolbar { get; set; }
    }

    public class Zoom
    {
        public bool? Enabled { get; set; }
        public bool? AutoScaleYaxis { get; set; }
    }

    public class Toolbar
    {
        public bool? Show { get; set; }
        public Tools Tools { get; set; }
    }

    public class Tools
    {
        public bool? Download { get; set; }
        public bool? Reset { get; set; }
        public bool? Pan { get; set; }
        public bool? Selection { get; set; }
        public bool? Zoom { get; set; }
        public bool? Zoomin { get; set; }
        public bool? Zoomout { get; set; }
    }

    public class Theme
    {
        public Mode? Mode { get; set; }
    }

    public class Grid
    {
        public string BorderColor { get; set; }
        public GridPosition? Position { get; set; }
    }

    public class XAxis
    {
        public XAxisLabels Labels { get; set; }
    }

    public class XAxisLabels
    {
        public bool? HideOverlappingLabels { get; set; }
        public bool? Show { get; set; }
        public double? Rotate { get; set; }
        public bool? DatetimeUTC { get; set; }
    }

    public class YAxis
    {
        public int? TickAmount { get; set; }
        public bool? ForceNiceScale { get; set; }
        public decimal? Max { get; set; }
        public decimal? Min { get; set; }
    }

    public class Fill
    {
        public FillGradient Gradient { get; set; }
    }

    public class FillGradient
    {
        public GradientShade? Shade { get; set; }
        public double? OpacityTo { get; set; }
        public GradientType? Type { get; set; }
    }

    public class Tooltip
    {
        public bool? Enabled { get; set; }
        public TooltipY Y { get; set; }
    }

    public class TooltipY
    {
        /// <summary>JavaScript source; stored, never run by the stand-in.</summary>
        public string Formatter { get; set; }
    }

    public class Stroke
    {
        public double? Width { get; set; }
        public Curve? Curve { get; set; }
    }

    public class Legend
    {
        public LegendLabels Labels { get; set; }
        public bool? Show { get; set; }
        public bool? ShowForSingleSeries { get; set; }
        public bool? ShowForZeroSeries { get; set; }
        public bool? ShowForNullSeries { get; set; }
        public LegendPosition? Position { get; set; }
        public string FontFamily { get; set; }
        public string FontSize { get; set; }
        public string FontWeight { get; set; }
        /// <summary>JavaScript source; stored, never run by the stand-in.</summary>
        public string Formatter { get; set; }
    }

    public class LegendLabels
    {
        public List<string> Colors { get; set; }
    }

    public class DataLabels
    {
        /// <summary>JavaScript source; stored, never run by the stand-in.</summary>
        public string Formatter { get; set; }
    }

    /// <summary>Zoom range passed to UpdateOptionsAsync; the stand-in ignores it.</summary>
    public class ZoomOptions
    {
    }
}
