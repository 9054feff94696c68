/*
 * An achievement with an ID, its points, and a title and description per language, defaulting to
 * "en".
 */
namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharacterAchievement
    {
        string ID { get; }
        string GetTitle(string language = "en");
        string GetDescription(string language = "en");
        int Points { get; }
    }
}
