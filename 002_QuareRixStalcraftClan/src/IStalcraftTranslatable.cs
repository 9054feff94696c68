/*
 * Text that returns its translation for a language code, defaulting to "en".
 */
namespace QuareRix.StalcraftClan
{
    public interface IStalcraftTranslatable
    {
        string GetTranslation(string language = "en");
    }
}
