namespace QuareRix.StalcraftClan.UI.Utilities.Charts
{
    public static class ApexChartsDataLabelFormatter
    {
        public static string ValueWithNoDecimals { get; } = ValueWithDecimals(0);

        /// <summary>Value with selected number of decimal digits (including zero).</summary>
        public static string ValueWithDecimals(int decimals)
        {
            // Shows the raw series value from the chart globals instead of the passed value, which
            // for percentage-based charts is the percent.
            return $@"function(value, {{ seriesIndex, dataPointIndex, w }}) 
        {{ 
            return w.globals.series[seriesIndex].toLocaleString(undefined, {{ maximumFractionDigits: {decimals} }}); 
        }}";
        }

        /// <summary>Value with selected number of decimal digits (including zero), plus percent of total sum with selected number of decimal digits.</summary>
        public static string ValueWithDecimalsPlusPercent(int decimals, int percentDecimals)
        {
            // Here value is the percent share, so the output reads like "1,234 (12.5%)".
            return $@"function(value, {{ seriesIndex, dataPointIndex, w }}) 
        {{ 
            return w.globals.series[seriesIndex].toLocaleString(undefined, {{ maximumFractionDigits: {decimals} }}) 
            + ' (' 
            + value.toLocaleString(undefined, {{ maximumFractionDigits: {percentDecimals} }}) 
            + '%)'; 
        }}";
        }
    }
}
