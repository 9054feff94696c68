/*
 * Sort orders for clan lists, each paired with a display label and the query string token that
 * selects it.
 */
using System.ComponentModel;

namespace QuareRix.StalcraftClan.Clans;

public enum ClanSort
{
    /// <summary>
    /// Values are set explicitly, so reordering members keeps each number.
    /// </summary>
    [DisplayName("Newest"), QueryStringValue("newest")]
    CreatedDateDesc = 0,
    [DisplayName("Oldest"), QueryStringValue("oldest")]
    CreatedDateAsc = 1,
    [DisplayName("Most Members"), QueryStringValue("mostMembers")]
    MembersDesc = 2,
    [DisplayName("Least Members"), QueryStringValue("leastMembers")]
    MembersAsc = 3,
    [DisplayName("Highest Level"), QueryStringValue("highestLevel")]
    LevelDesc = 4,
    [DisplayName("Lowest Level"), QueryStringValue("lowestlevel")]
    LevelAsc = 5,
    [DisplayName("Least Popular"), QueryStringValue("leastPopular")]
    ViewsAsc = 6,
    [DisplayName("Most Popular"), QueryStringValue("mostPopular")]
    ViewsDesc = 7,
    /// <summary>
    /// Numbers jump from 7 to 100 and skip 102, so code must not treat these values as a contiguous
    /// range or step through them by index.
    /// </summary>
    [DisplayName("Most Recently Edited"), QueryStringValue("editTimeDesc")]
    ModifiedDateDesc = 100,
    [DisplayName("Least Recently Edited"), QueryStringValue("editTimeAsc")]
    ModifiedDateAsc = 101,
    [DisplayName("Least Recently Viewed"), QueryStringValue("lastViewAsc")]
    LastViewAsc = 103,
    [DisplayName("Most Recently Viewed"), QueryStringValue("lastViewDesc")]
    LastViewDesc = 104
}
