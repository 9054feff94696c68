/*
 * Pairs a clan with one character's membership in it.
 */
namespace QuareRix.StalcraftClan.Clans;

public interface IClanMember
{
    IClan Clan { get; }
    IClanMembership ClanMembership { get; }
}
