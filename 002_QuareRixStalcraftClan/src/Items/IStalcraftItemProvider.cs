namespace QuareRix.StalcraftClan.Items;

/// <summary>
/// Item data per region; region is required because item data differs by region.
/// </summary>
public interface IStalcraftItemProvider
{
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<IEnumerable<StalcraftItemInfo>> GetAllAsync(StalcraftRegion region,
        CancellationToken cancellationToken = default);

    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="ArgumentException"><paramref name="id" /> format is incorrect.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<StalcraftItemInfo> GetAsync(StalcraftRegion region, string id,
        CancellationToken cancellationToken = default);
}
