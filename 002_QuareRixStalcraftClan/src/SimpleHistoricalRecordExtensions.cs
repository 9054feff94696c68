using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Provides extension methods for <see cref="ISimpleHistoricalRecord{T}"/> collections.
    /// </summary>
    public static class SimpleHistoricalRecordExtensions
    {
        /// <summary>
        /// Gets the most recent record in the collection.
        /// </summary>
        /// <typeparam name="TItem">Type of record value</typeparam>
        /// <param name="records">Collection of records</param>
        /// <returns>The most recent record</returns>
        public static TItem GetLatest<TItem>(this IEnumerable<ISimpleHistoricalRecord<TItem>> records)
            => records.MaxBy(x => x.Timestamp).Value;
    }
}
