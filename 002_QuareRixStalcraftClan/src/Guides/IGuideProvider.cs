using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Guides;

/// <summary>
/// Searches guides and fetches a guide by its slug.
/// </summary>
public interface IGuideProvider
{
    /// <summary>Finds guides</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<PaginatedResults<GuideInfo>> FindGuidesAsync(GuideSearchFilter filter, CancellationToken cancellationToken = default);

    /// <summary>Gets a guide by its slug.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<GuideInfo> GetGuideAsync(string slug, CancellationToken cancellationToken = default);
}
