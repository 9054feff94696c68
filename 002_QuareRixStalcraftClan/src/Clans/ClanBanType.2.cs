namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// No member is zero, so default(ClanBanType) is not a defined ban type.
    /// </summary>
    public enum ClanBanType
    {
        [DisplayName("Global Ban"), DescriptionText("This clan will not be accessible on the website, and it will not appear on clans list.")]
        Global = 1 << 0,
        [DisplayName("Editing Information"), DescriptionText("This clan is accessible, but editing of clan information has been blocked.")]
        AnyEditing = 1 << 1,
        [DisplayName("Gaining Views"), DescriptionText("This clan is accessible, but its views (popularity) will not be counted.")]
        Views = 3,
        [DisplayName("Displaying Description"), DescriptionText("This clan is accessible, but its description will be hidden.")]
        DisplayingDescription = 1 << 2,
    }
}
