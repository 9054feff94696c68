using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Emissions
{
    /// <summary>Summary of emission subscriptions</summary>
    public sealed class EmissionSubscriptionsSummary
    {
        /// <summary>Total number of subscriptions</summary>
        [JsonProperty("totalCount")]
        public int TotalCount { get; }

        /// <summary>Total number of subcribed-to Discord accounts/DM channels/guild bots</summary>
        [JsonProperty("uniqueDiscordsCount")]
        public int UniqueDiscordsCount { get; }

        /// <summary>Subscription counts per region</summary>
        [JsonProperty("countsPerRegion")]
        public IReadOnlyDictionary<StalcraftRegion, int> CountsPerRegion { get; }

        /// <summary>Creates new <see cref="EmissionSubscriptionsSummary"/></summary>
        /// <param name="totalCount">Total number of subscriptions</param>
        /// <param name="uniqueDiscordsCount">Total number of subcribed-to Discord accounts/DM channels/guild bots</param>
        /// <param name="countsPerRegion">Counts per region</param>
        public EmissionSubscriptionsSummary(int totalCount, int uniqueDiscordsCount, IReadOnlyDictionary<StalcraftRegion, int> countsPerRegion)
        {
            // The dictionary is kept by reference rather than copied, and the totals are not
            // checked against the per-region counts.
            this.TotalCount = totalCount;
            this.UniqueDiscordsCount = uniqueDiscordsCount;
            this.CountsPerRegion = countsPerRegion;
        }
    }
}
