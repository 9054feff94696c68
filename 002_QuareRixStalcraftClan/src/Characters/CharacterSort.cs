/*
 * Sort orders for character listings, each with a query-string token and a display name.
 */
namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>
    /// Numbers 2 and 3 are unused. In each pair the ascending value is even and the descending one
    /// is the next odd number. The parsers in CharacterSortExtensions accept raw integers, so
    /// renumbering changes what numeric query values select.
    /// </summary>
    public enum CharacterSort
    {
        [QueryStringValue("nameAsc"), DisplayName("Name (Ascending)")]
        NameAsc = 0,
        [QueryStringValue("nameDesc"), DisplayName("Name (Descending)")]
        NameDesc = 1,
        [QueryStringValue("viewsAsc"), DisplayName("Views Count (Ascending)")]
        ViewsAsc = 4,
        [QueryStringValue("viewsDesc"), DisplayName("Views Count (Descending)")]
        ViewsDesc = 5,
        [QueryStringValue("lastViewAsc"), DisplayName("Last View Time (Ascending)")]
        LastViewAsc = 6,
        [QueryStringValue("lastViewDesc"), DisplayName("Last View Time (Descending)")]
        LastViewDesc = 7,
        [QueryStringValue("storeTimeAsc"), DisplayName("Stored Time (Ascending)")]
        StoredTimestampAsc = 8,
        [QueryStringValue("storeTimeDesc"), DisplayName("Stored Time (Descending)")]
        StoredTimestampDesc = 9,
        [QueryStringValue("refreshTimeAsc"), DisplayName("Refreshed Time (Ascending)")]
        RefreshedTimestampAsc = 10,
        [QueryStringValue("refreshTimeDesc"), DisplayName("Refreshed Time (Descending)")]
        RefreshedTimestampDesc = 11,
    }
}
