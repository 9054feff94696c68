namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// Ascending is 0 and therefore the default. Query values are "asc" and "desc".
    /// </summary>
    public enum SortOrder
    {
        [QueryStringValue("asc")]
        Ascending = 0,
        [QueryStringValue("desc")]
        Descending = 1,
    }
}
