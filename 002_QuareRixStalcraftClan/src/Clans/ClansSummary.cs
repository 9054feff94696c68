using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Summary for clans stored in the database
    /// </summary>
    public sealed class ClansSummary
    {
        /// <summary>
        /// Number of active clans in the database
        /// </summary>
        [JsonProperty("activeCount")]
        public int ActiveCount { get; }
        /// <summary>
        /// Number of deleted clans in the database
        /// </summary>
        [JsonProperty("deletedCount")]
        public int DeletedCount { get; }
        /// <summary>
        /// Number of clans edited at least once
        /// </summary>
        [JsonProperty("modifiedCount")]
        public int ModifiedCount { get; }
        /// <summary>
        /// Number of clans in each region
        /// </summary>
        [JsonProperty("totalCountPerRegion")]
        public IReadOnlyDictionary<StalcraftRegion, int> TotalCountPerRegion { get; }
        /// <summary>
        /// Number of active clans having multiple leaders in history.
        /// </summary>
        [JsonProperty("multipleLeadersInHistoryCount")]
        public int MultipleLeadersInHistoryCount { get; }
        /// <summary>
        /// Total number of clans stored in the database (both active and deleted)
        /// </summary>
        [JsonIgnore]
        public int TotalCount => ActiveCount + DeletedCount;

        /// <summary>
        /// Creates a new instance of <see cref="ClansSummary"/>
        /// </summary>
        /// <param name="activeCount">Number of active clans in the database</param>
        /// <param name="deletedCount">Number of deleted clans in the database</param>
        /// <param name="modifiedCount">Number of clans edited at least once</param>
        /// <param name="totalCountPerRegion">Number of clans in each region</param>
        /// <param name="multipleLeadersInHistoryCount">Number of active clans having multiple leaders in history.</param>
        public ClansSummary(int activeCount, int deletedCount, int modifiedCount, IEnumerable<CountPerRegion> totalCountPerRegion, int multipleLeadersInHistoryCount)
            : this(activeCount, deletedCount, modifiedCount, totalCountPerRegion.ToDictionary(), multipleLeadersInHistoryCount)
        { }

        /// <summary>
        /// Creates a new instance of <see cref="ClansSummary"/>
        /// </summary>
        /// <param name="activeCount">Number of active clans in the database</param>
        /// <param name="deletedCount">Number of deleted clans in the database</param>
        /// <param name="modifiedCount">Number of clans edited at least once</param>
        /// <param name="totalCountPerRegion">Number of clans in each region</param>
        /// <param name="multipleLeadersInHistoryCount">Number of active clans having multiple leaders in history.</param>
        [JsonConstructor]
        public ClansSummary(int activeCount, int deletedCount, int modifiedCount, Dictionary<StalcraftRegion, int> totalCountPerRegion, int multipleLeadersInHistoryCount)
        {
            this.ActiveCount = activeCount;
            this.DeletedCount = deletedCount;
            this.ModifiedCount = modifiedCount;
            // The dictionary is kept by reference, not copied, so changing it later also changes
            // this summary.
            this.TotalCountPerRegion = totalCountPerRegion;
            this.MultipleLeadersInHistoryCount = multipleLeadersInHistoryCount;
        }
    }
}
