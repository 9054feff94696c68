/*
 * Both checks ask whether a member's rank reaches the minimum rank set for an action: ClanAdmin
 * for settings and EditClanInformation for information. With null permissions they always return
 * false.
 */
namespace QuareRix.StalcraftClan.Clans
{
    public static class ClanRankPermissionsExtensions
    {
        public static bool CanEditClanSettings(this IClanRankPermissions? permissions, IClanMembership member)
            => permissions != null && member.Rank.IsAtLeast(permissions.ClanAdmin);

        public static bool CanEditClanInformation(this IClanRankPermissions? permissions, IClanMembership member)
            => permissions != null && member.Rank.IsAtLeast(permissions.EditClanInformation);
    }
}
