using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Represents count for auction lots of an item per region.
    /// </summary>
    public sealed record CountPerRegion(StalcraftRegion Region, int Count);

    /// <summary>
    /// Provides extension methods for <see cref="CountPerRegion"/> and <see cref="IReadOnlyCollection{T}"/> of <see cref="CountPerRegion"/>.
    /// </summary>
    public static class CountPerRegionExtensions
    {
        /// <summary>
        /// Converts given <see cref="CountPerRegion"/> collection to a dictionary.
        /// </summary>
        /// <param name="countPerRegions"><see cref="CountPerRegion"/> collection</param>
        /// <returns>Auction lot count dictionary</returns>
        public static Dictionary<StalcraftRegion, int> ToDictionary(this IEnumerable<CountPerRegion> countPerRegions)
        {
            // A null collection or a missing region gives 0; with duplicate entries for one
            // region, only the first is used.
            int GetRegionCount(StalcraftRegion region) => countPerRegions?.FirstOrDefault(cpr => cpr.Region == region)?.Count ?? 0;
            // All four regions are always present, so callers can index the result without
            // checking keys.
            return new Dictionary<StalcraftRegion, int>(4)
            {
                { StalcraftRegion.EU, GetRegionCount(StalcraftRegion.EU) },
                { StalcraftRegion.NA, GetRegionCount(StalcraftRegion.NA) },
                { StalcraftRegion.SEA, GetRegionCount(StalcraftRegion.SEA) },
                { StalcraftRegion.RU, GetRegionCount(StalcraftRegion.RU) },
            };
        }
    }
}
