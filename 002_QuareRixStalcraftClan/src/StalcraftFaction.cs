/*
 * Flags enum of factions with one bit each, plus composite groups. Composites have no query-string
 * token. Loners uses "stalkers" as its token and "Stalkers" as its display name.
 */
using System;

namespace QuareRix.StalcraftClan
{
    [Flags]
    public enum StalcraftFaction
    {
        [QueryStringValue("stalkers"), DisplayName("Stalkers")] Loners = 1 << 0,
        [QueryStringValue("bandits")] Bandits = 1 << 1,
        [QueryStringValue("duty")] Duty = 1 << 2,
        [QueryStringValue("freedom")] Freedom = 1 << 3,
        [QueryStringValue("merc")] Mercenaries = 1 << 4,
        [QueryStringValue("covenant")] Covenant = 1 << 5,
        /// <summary>
        /// BaseFactions = 1 | 2 = 3. SubFactions = 4 + 8 + 16 + 32 = 60. All = 63.
        /// </summary>
        [NoQueryStringValue, DisplayName("Base Factions")] BaseFactions = Loners | Bandits,
        [NoQueryStringValue, DisplayName("Subfactions")] SubFactions = Duty | Freedom | Mercenaries | Covenant,
        [NoQueryStringValue] All = BaseFactions | SubFactions
    }
}
