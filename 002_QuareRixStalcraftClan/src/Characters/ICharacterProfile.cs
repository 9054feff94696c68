/*
 * Character profile data: name, faction, optional description, last login, the IDs of displayed
 * achievements, and stats, plus identity and clan membership from the base interfaces. GetStat's
 * nullable return allows a stat ID to be absent.
 */
using System;
using System.Collections.Generic;
using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharacterProfile : IIdentifiable, IClanMember
    {
        string Name { get; }
        StalcraftFaction Faction { get; }
        string? Description { get; }
        DateTime LastLoginTimestamp { get; }

        IEnumerable<string> DisplayedAchievementIDs { get; }
        StalcraftApiCharacterStat? GetStat(string statID);
        IEnumerable<StalcraftApiCharacterStat> Stats { get; }
    }
}
