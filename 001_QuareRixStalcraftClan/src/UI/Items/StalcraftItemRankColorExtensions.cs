/*
 * Maps each item rank to a CSS class name. Any rank value outside the seven listed ones gives
 * null, so callers must handle a missing class.
 */
using QuareRix.StalcraftClan.Items;

namespace QuareRix.StalcraftClan.UI.Items
{
    public static class StalcraftItemRankColorExtensions
    {
        public static string? GetColorCssClass(this StalcraftItemRank rank)
            => rank switch
            {
                StalcraftItemRank.Default => "stalcraft-item-color-default",
                StalcraftItemRank.Newbie => "stalcraft-item-color-newbie",
                StalcraftItemRank.Stalker => "stalcraft-item-color-stalker",
                StalcraftItemRank.Veteran => "stalcraft-item-color-veteran",
                StalcraftItemRank.Master => "stalcraft-item-color-master",
                StalcraftItemRank.Legend => "stalcraft-item-color-legend",
                StalcraftItemRank.Quest => "stalcraft-item-color-quest",
                _ => null
            };
    }
}
