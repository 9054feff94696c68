/*
 * Kinds of restriction a character ban can apply, each with a display name and a description.
 */
namespace QuareRix.StalcraftClan.Characters
{
    /// <summary>
    /// Each value is its own bit (1, 2, 4), so Views | Leaderboard = 3 stays decodable.
    /// </summary>
    public enum CharacterBanType
    {
        [DisplayName("Gaining Views"), DescriptionText("The character cannot gain any views and will not appear on popular table.")]
        Views = 1 << 0,
        [DisplayName("Appearing on Leaderboard"), DescriptionText("The character cannot appear on leaderboard.")]
        Leaderboard = 1 << 1,
        [DisplayName("Displaying Description"), DescriptionText("This character is accessible, but its description will be hidden.")]
        DisplayingDescription = 1 << 2,
    }
}
