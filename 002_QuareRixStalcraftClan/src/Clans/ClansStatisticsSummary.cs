using Newtonsoft.Json;
using System;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Summary for clan statistics recording
    /// </summary>
    public sealed class ClansStatisticsSummary
    {
        /// <summary>
        /// Number of clan snapshots stored in the database
        /// </summary>
        [JsonProperty("totalCount")]
        public int StoredCount { get; }
        /// <summary>
        /// Oldest stored clan snapshot in the database
        /// </summary>
        [JsonProperty("oldestTimestamp")]
        public DateTime? OldestTimestamp { get; }
        /// <summary>
        /// Estimated count of snapshots performed
        /// </summary>
        [JsonIgnore]
        public int SnapshotsCount => StoredCount / 16;

        /// <summary>
        /// Creates a new instance of <see cref="ClansStatisticsSummary"/>
        /// </summary>
        /// <param name="storedCount">Number of clan snapshots stored in the database</param>
        /// <param name="oldestTimestamp">Oldest stored clan snapshot in the database</param>
        public ClansStatisticsSummary(int storedCount, DateTime? oldestTimestamp)
        {
            // Stored as given; SnapshotsCount divides this by 16 using integer division, so for
            // example 100 stored records gives 6.
            this.StoredCount = storedCount;
            this.OldestTimestamp = oldestTimestamp;
        }
    }
}
