/*
 * Legend formatter string that shows each series name, a dash, and that series' value.
 */
namespace QuareRix.StalcraftClan.UI.Utilities.Charts
{
    public static class ApexChartsLegendFormatter
    {
        public static string SeriesNameWithValue { get; } = @"function(seriesName, opts) {
            return [seriesName, ' - ', opts.w.globals.series[opts.seriesIndex]]
        }";
    }
}
