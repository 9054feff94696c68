using System;
using Newtonsoft.Json;
using QuareRix.Utilities.UniqueIDs;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Contains clan import results.</summary>
    public sealed class ClanImportResultInfo : IIdentifiable
    {
        /// <summary>Import result unique ID.</summary>
        [JsonProperty("id")]
        public Guid ID { get; }
        /// <summary>Import start timestamp.</summary>
        [JsonProperty("startTime")]
        public DateTime StartTimestamp { get; }
        /// <summary>Import end timestamp.</summary>
        [JsonProperty("endTime")]
        public DateTime EndTimestamp { get; }
        /// <summary>Time it took to complete the import.</summary>
        [JsonIgnore]
        public TimeSpan Duration => this.EndTimestamp - this.StartTimestamp;

        /// <summary>Number of clans imported from EU.</summary>
        [JsonProperty("euCount")]
        public ClanImportCountsInfo EuCount { get; init; } = new ClanImportCountsInfo();
        /// <summary>Number of clans imported from NA.</summary>
        [JsonProperty("naCount")]
        public ClanImportCountsInfo NaCount { get; init; } = new ClanImportCountsInfo();
        /// <summary>Number of clans imported from SEA.</summary>
        [JsonProperty("seaCount")]
        public ClanImportCountsInfo SeaCount { get; init; } = new ClanImportCountsInfo();
        /// <summary>Number of clans imported from RU.</summary>
        [JsonProperty("ruCount")]
        public ClanImportCountsInfo RuCount { get; init; } = new ClanImportCountsInfo();

        /// <summary>Total number of clans imported.</summary>
        [JsonIgnore]
        public ClanImportCountsInfo TotalImportedCount => EuCount + NaCount + SeaCount + RuCount;
        /// <summary>Total number of clans deleted.</summary>
        [JsonProperty("deletedCount")]
        public int TotalDeletedCount { get; init; } = 0;

        /// <summary>
        /// Newtonsoft matches these parameters to the JSON names "startTime" and "endTime" through
        /// their property mappings. Duration is negative if the end time comes before the start.
        /// </summary>
        [JsonConstructor]
        public ClanImportResultInfo(Guid id, DateTime startTimestamp, DateTime endTimestamp)
        {
            this.ID = id;
            this.StartTimestamp = startTimestamp;
            this.EndTimestamp = endTimestamp;
        }

        /// <summary>
        /// A value type, so a count that is missing from the JSON defaults to 0 success and 0
        /// failure.
        /// </summary>
        public readonly struct ClanImportCountsInfo
        {
            /// <summary>Number of imported clans.</summary>
            [JsonProperty("success")]
            public int SuccessCount { get; }
            /// <summary>Number of clans that didn't import because of an error.</summary>
            [JsonProperty("failure")]
            public int FailureCount { get; }

            /// <summary>Number of all clans, regardless if imported successfully or not.</summary>
            [JsonIgnore]
            public int TotalCount => this.SuccessCount + this.FailureCount;

            /// <summary>
            /// The parameters are named after the JSON keys "success" and "failure" so the
            /// deserializer can bind them.
            /// </summary>
            [JsonConstructor]
            public ClanImportCountsInfo(int success, int failure)
            {
                this.SuccessCount = success;
                this.FailureCount = failure;
            }

            /// <summary>
            /// The sums are unchecked ints. TotalImportedCount on the parent uses this operator to
            /// add up all four regions.
            /// </summary>
            public static ClanImportCountsInfo operator +(ClanImportCountsInfo counts1, ClanImportCountsInfo counts2)
                => new ClanImportCountsInfo(counts1.SuccessCount + counts2.SuccessCount, counts1.FailureCount + counts2.FailureCount);
        }
    }
}
