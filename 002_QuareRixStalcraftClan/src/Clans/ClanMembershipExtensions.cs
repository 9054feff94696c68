/*
 * Copies any IClanMembership into a new ClanMembershipInfo with the same rank, character name and
 * join time.
 */
namespace QuareRix.StalcraftClan.Clans
{
    public static class ClanMembershipExtensions
    {
        public static ClanMembershipInfo ToClanMembershipInfo(this IClanMembership membership)
            => new ClanMembershipInfo(membership.Rank)
            {
                CharacterName = membership.CharacterName,
                JoinTime = membership.JoinTime
            };
    }
}
