/*
 * Item ranks, each given a distinct power of two.
 */
namespace QuareRix.StalcraftClan.Items;

public enum StalcraftItemRank
{
    Default = 1 << 0,
    Newbie = 1 << 1,
    Stalker = 1 << 3,
    Veteran = 1 << 4,
    Master = 1 << 5,
    Legend = 1 << 6,
    Quest = 1 << 7,
}
