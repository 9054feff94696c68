/*
 * Service contract for character data. It covers loading a profile by region and name (with a flag
 * for adding a view), a summary, a character's clan history, paged search of stored characters
 * filtered by CharacterSearchFilter, and reading settings. It also covers adding or removing bans,
 * where both ban methods return a CharacterSettingsInfo. Every method is asynchronous and takes an
 * optional cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharacterProvider
    {
        Task<CharacterProfileInfo> GetAsync(StalcraftRegion region, string name, bool addView, CancellationToken cancellationToken = default);
        Task<CharactersSummary> GetSummaryAsync(CancellationToken cancellationToken = default);
        Task<IEnumerable<CharacterClanHistoryDetailsInfo>> GetCharacterClanHistoryAsync(Guid characterID, CancellationToken cancellationToken = default);
        Task<Utilities.PaginatedResults<StoredCharacterInfo>> FindStoredCharactersAsync(CharacterSearchFilter filter, CancellationToken cancellationToken = default);

        Task<CharacterSettingsInfo> GetCharacterSettingsAsync(Guid id, CancellationToken cancellationToken = default);
        Task<CharacterSettingsInfo> AddCharacterBanAsync(Guid characterID, AddCharacterBanRequest request, CancellationToken cancellationToken = default);
        Task<CharacterSettingsInfo> RemoveCharacterBanAsync(Guid characterID, Guid banID, RemoveCharacterBanRequest request, CancellationToken cancellationToken = default);
    }
}
