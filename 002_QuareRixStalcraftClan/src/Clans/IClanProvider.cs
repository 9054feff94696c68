using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.Clans;

/// <summary>
/// Clan queries and edits for the current user; most members throw UnauthorizedAccessException when
/// access is denied.
/// </summary>
public interface IClanProvider
{
    /// <summary>Finds clans that are accessible by everyone, according to given search filter.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<PaginatedResults<ClanInfo>> FindPublicClansAsync(ClanSearchFilter filter,
        CancellationToken cancellationToken = default);

    /// <summary>Finds clans that are accessible to current user, according to given search filter.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception> 
    Task<PaginatedResults<ClanInfo>> FindCurrentUserClansAsync(ClanSearchFilter filter,
        CancellationToken cancellationToken = default);

    /// <summary>Gets clan info by ID.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<ClanInfo> GetClanAsync(Guid id, bool addView,
        CancellationToken cancellationToken = default);

    /// <summary>Gets clan info by region and tag.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<ClanInfo> GetClanAsync(StalcraftRegion region, string tag, bool addView,
        CancellationToken cancellationToken = default);

    /// <summary>Gets all clan members.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<IEnumerable<ClanMembershipInfo>> GetClanMembersAsync(StalcraftRegion region, Guid id,
        CancellationToken cancellationToken = default);

    /// <summary>Gets statistics summary for all clans.</summary>
    Task<ClansSummary> GetClansSummaryAsync(CancellationToken cancellationToken = default);

    /// <summary>Gets clan settings.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<ClanSettingsInfo> GetClanSettingsAsync(Guid id, CancellationToken cancellationToken = default);

    /// <summary>Updates clan information.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<ClanInfo> UpdateClanAsync(Guid id, ClanEditRequest request, CancellationToken cancellationToken = default);

    /// <summary>Adds new ban to a clan.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<ClanSettingsInfo> AddClanBanAsync(Guid id, AddClanBanRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>Removes a clan ban.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    Task<ClanSettingsInfo> RemoveClanBanAsync(Guid clanID, Guid banID, RemoveClanBanRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>Resets clan view counter.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    Task ResetClanViewsAsync(Guid id,
        CancellationToken cancellationToken = default);

    /// <summary>Updates rank permissions for a clan.</summary>
    /// <exception cref="UnauthorizedAccessException">Current user is not authorized to make this request.</exception>
    Task<ClanSettingsInfo> EditClanRankPermissionsAsync(Guid id, EditClanRankPermissionsRequest request,
        CancellationToken cancellationToken = default);
}
