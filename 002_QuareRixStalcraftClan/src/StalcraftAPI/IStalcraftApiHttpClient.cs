/*
 * HTTP calls to the Stalcraft API for clans, clan members, character profiles, emission state and
 * the current user's characters, each scoped to a region except the last.
 */
using System.Net.Http.Headers;
namespace QuareRix.StalcraftClan.StalcraftAPI;

public interface IStalcraftApiHttpClient
{
    /// <summary>
    /// Paging is by offset and limit, 0 and 20 by default; offset 40 with limit 20 asks for the
    /// third page.
    /// </summary>
    Task<StalcraftApiClansList> GetClansAsync(StalcraftRegion region, int offset = 0, int limit = 20, CancellationToken cancellationToken = default);
    Task<StalcraftApiClan> GetClanAsync(StalcraftRegion region, Guid id, CancellationToken cancellationToken = default);
    Task<IEnumerable<StalcraftApiClanMembership>> GetClanMembersAsync(StalcraftRegion region, Guid id, CancellationToken cancellationToken = default);
    Task<StalcraftApiCharacterProfile> GetCharacterProfileAsync(StalcraftRegion region, string characterName, CancellationToken cancellationToken = default);
    Task<StalcraftApiEmissionInformation> GetEmissionInformationAsync(StalcraftRegion region, CancellationToken cancellationToken = default);
    Task<IEnumerable<StalcraftApiUserCharacter>> GetCurrentUserCharactersAsync(CancellationToken cancellationToken = default);
}
