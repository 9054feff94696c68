/*
 * Flags enum of game regions with one bit each. Composite values have no query-string token.
 */
using System;

namespace QuareRix.StalcraftClan
{
    [Flags]
    public enum StalcraftRegion
    {
        [QueryStringValue("EU")] EU = 1 << 0,
        [QueryStringValue("NA")] NA = 1 << 1,
        [QueryStringValue("SEA")] SEA = 1 << 2,
        [QueryStringValue("RU")] RU = 1 << 3,
        /// <summary>
        /// Global = 1 | 2 | 4 = 7 and leaves out RU. All = 15 adds RU (8).
        /// </summary>
        [NoQueryStringValue] Global = EU | NA | SEA,
        [NoQueryStringValue] All = Global | RU
    }
}
