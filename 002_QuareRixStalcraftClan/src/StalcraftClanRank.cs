/*
 * Clan ranks numbered 1 to 7, where Commoner displays as "Trooper".
 */
namespace QuareRix.StalcraftClan
{
    public enum StalcraftClanRank
    {
        Recruit = 1,
        [DisplayName("Trooper")]
        Commoner = 2,
        Soldier = 3,
        Sergeant = 4,
        Officer = 5,
        Colonel = 6,
        Leader = 7,
    }
}
