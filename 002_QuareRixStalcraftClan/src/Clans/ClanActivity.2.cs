using System;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Each activity is one bit, so a clan can combine several. A new member needs the next unused
    /// bit, must be added to All, and needs a stable query-string value.
    /// </summary>
    [Flags]
    public enum ClanActivity
    {
        /// <summary>
        /// None and All are not single activities, so they have no query-string value.
        /// </summary>
        [NoQueryStringValue] None = 0,
        [QueryStringValue("clanWars"), DisplayName("Clan Wars")] ClanWars = 1 << 0,
        [QueryStringValue("openWorldPvP"), DisplayName("Open World PvP")] OpenWorldPvP = 1 << 1,
        [QueryStringValue("backwater"), DisplayName("Backwater")] Backwater = 1 << 2,
        [QueryStringValue("sessionBattles"), DisplayName("Session Battles")] SessionBattles = 1 << 3,
        [QueryStringValue("farmingPvE"), DisplayName("PvE Farming")] Farming = 1 << 4,
        [QueryStringValue("artifacts"), DisplayName("Artifact Hunting")] ArtifactHunting = 1 << 5,
        [QueryStringValue("campingPvP"), DisplayName("PvP Camping")] Camping = 1 << 6,
        [QueryStringValue("communityEvents"), DisplayName("Community Competitions")] CommunityCompetitions = 1 << 7,
        [QueryStringValue("newPlayerHelp"), DisplayName("New Player Help")] NewPlayerHelp = 1 << 8,
        [NoQueryStringValue] All = ClanWars | OpenWorldPvP | Backwater | SessionBattles | Farming | ArtifactHunting | Camping | CommunityCompetitions | NewPlayerHelp
    }
}
