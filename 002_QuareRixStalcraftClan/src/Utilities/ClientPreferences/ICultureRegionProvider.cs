/*
 * Maps a culture code to a Stalcraft region.
 */
namespace QuareRix.StalcraftClan.Utilities.ClientPreferences;

public interface ICultureRegionProvider
{
    StalcraftRegion GetRegionForCulture(string cultureCode);
}
