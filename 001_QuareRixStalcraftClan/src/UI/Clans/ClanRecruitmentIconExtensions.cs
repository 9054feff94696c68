using MudBlazor;
using QuareRix.StalcraftClan.Clans;

namespace QuareRix.StalcraftClan.UI.Clans
{
    public static class ClanRecruitmentIconExtensions
    {
        /// <summary>
        /// Icon shown next to a recruitment state in alerts and select items.
        /// </summary>
        public static string GetAlertIcon(this ClanRecruitment recruitment)
            => recruitment switch
            {
                ClanRecruitment.Active => Icons.Material.Filled.PersonAdd,
                ClanRecruitment.InviteOnly => Icons.Material.Filled.MarkEmailRead,
                ClanRecruitment.Closed => Icons.Material.Filled.Block,
                _ => Icons.Material.Filled.HelpOutline
            };
    }
}
