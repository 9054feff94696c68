/*
 * A character's rank in a clan and the time it joined.
 */
namespace QuareRix.StalcraftClan.Clans;

public interface IClanMembership
{
    StalcraftClanRank Rank { get; }
    string CharacterName { get; }
    DateTime JoinTime { get; }
}
