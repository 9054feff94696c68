/*
 * Per-region reads of character stat definitions, achievements and the item listing, plus one
 * item's data located by a data path.
 */
namespace QuareRix.StalcraftClan.StalcraftAPI;

public interface IStalcraftGithubApiHttpClient
{
    Task<IEnumerable<StalcraftApiCharacterStatDefinition>> GetCharacterStatDefinitionsAsync(StalcraftRegion region, CancellationToken cancellationToken = default);
    Task<IEnumerable<StalcraftApiAchievement>> GetAchievementsAsync(StalcraftRegion region, CancellationToken cancellationToken = default);
    Task<IEnumerable<StalcraftApiItemListing>> GetItemListingAsync(StalcraftRegion region, CancellationToken cancellationToken = default);
    Task<StalcraftApiItem> GetItemDataAsync(StalcraftRegion region, string dataPath, CancellationToken cancellationToken = default);
}
