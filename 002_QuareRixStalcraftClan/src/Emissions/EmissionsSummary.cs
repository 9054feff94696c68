using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Emissions
{
    /// <summary>Summary of emissions stored</summary>
    public sealed class EmissionsSummary
    {
        /// <summary>Total number of emissions stored</summary>
        [JsonProperty("totalCount")]
        public int StoredEmissionsCount { get; }
        /// <summary>Oldest emission</summary>
        [JsonProperty("oldest")]
        public EmissionInfo OldestEmission { get; }
        /// <summary>Latest emission</summary>
        [JsonProperty("latest")]
        public EmissionInfo LatestEmission { get; }

        /// <summary>Creates new <see cref="EmissionsSummary"/></summary>
        /// <param name="storedEmissionsCount">Total emissions count</param>
        /// <param name="oldestEmission">Oldest emission</param>
        /// <param name="latestEmission">Latest emission</param>
        public EmissionsSummary(int storedEmissionsCount, EmissionInfo oldestEmission, EmissionInfo latestEmission)
        {
            // Nothing is checked here, so the count and the two emissions are trusted to agree
            // with each other.
            this.StoredEmissionsCount = storedEmissionsCount;
            this.OldestEmission = oldestEmission;
            this.LatestEmission = latestEmission;
        }
    }
}
