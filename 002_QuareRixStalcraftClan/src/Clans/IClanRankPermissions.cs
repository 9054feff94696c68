/*
 * Maps each clan permission to a clan rank.
 */
namespace QuareRix.StalcraftClan.Clans;

public interface IClanRankPermissions
{
    StalcraftClanRank ClanAdmin { get; }
    StalcraftClanRank EditClanInformation { get; }
}
