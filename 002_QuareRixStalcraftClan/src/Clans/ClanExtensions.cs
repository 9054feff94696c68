/*
 * Builds display strings for clans in the form "[TAG] Name", with the tag upper-cased and the
 * region optionally appended. It also maps a clan level to its level-point cap.
 */
using System;

namespace QuareRix.StalcraftClan.Clans
{
    public static class ClanExtensions
    {
        public static string GetNameWithTag(this IClan clan)
            => $"[{clan.Tag.ToUpperInvariant()}] {clan.Name}";

        public static string GetNameWithTagAndRegion(this IClan clan)
            => $"{clan.GetNameWithTag()} ({clan.Region})";
        /// <summary>
        /// Any level other than 1 or 2, including 0 and negative values, gets the 6,500,000 cap.
        /// </summary>
        public static int GetLevelPointsCap(int level)
        {
            if (level == 1)
                return 1000000;
            if (level == 2)
                return 3500000;
            return 6500000;
        }
    }
}
