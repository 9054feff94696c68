/*
 * Supplies JavaScript value formatter strings for ApexCharts that format numbers with the
 * browser's locale. They already start with function(, so YTooltipBuilder.WithFormat passes them
 * through without wrapping.
 */
namespace QuareRix.StalcraftClan.UI.Utilities.Charts
{
    public static class ApexChartsSeriesValueFormatter
    {
        public static string ValueWithNoDecimals { get; } = ValueWithDecimals(0);

        /// <summary>Value with selected number of decimal digits (including zero).</summary>
        public static string ValueWithDecimals(int decimals)
        {
            return $@"function(value, {{ series, seriesIndex, dataPointIndex, w }}) 
        {{ 
            return value.toLocaleString(undefined, {{ maximumFractionDigits: {decimals} }}); 
        }}";
        }

        /// <summary>
        /// Shows the whole level, capped at 3, and the fractional part as a percent: 2.45 renders
        /// as "2 (45% to next level)".
        /// </summary>
        public static string ClanLevel { get; } = @"function(value, { series, seriesIndex, dataPointIndex, w }) 
        { 
            var level = Math.min(3, Math.floor(value));
            var perc = (value - level) * 100;
            return level.toLocaleString(undefined, { maximumFractionDigits: 0 }) 
            + ' (' 
            + perc.toLocaleString(undefined, { maximumFractionDigits: 0 }) 
            + '% to next level)'; 
        }";
    }
}
