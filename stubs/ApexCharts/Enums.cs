// Stand-in for the Blazor-ApexCharts package (not served here): the enums the client's chart files
// and options builder use, with the values they use.
namespace ApexCharts
{
    public enum SeriesType { Line, Bar, Pie, PolarArea, Scatter }

    public enum Curve { Smooth, Stepline }

    public enum XAxisType { Category, Datetime }

    public enum LegendPosition { Top }

    public enum Mode { Light }

    public enum GridPosition { Front }

    public enum GradientShade { Dark }

    public enum GradientType { Vertical }
}
