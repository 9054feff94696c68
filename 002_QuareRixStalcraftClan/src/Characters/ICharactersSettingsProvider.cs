/*
 * Reads and saves two groups of character settings, views and refresh. Each Save method takes the
 * whole settings object and returns one of the same type.
 */
using System.Threading;
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharactersSettingsProvider
    {
        Task<CharacterViewsSettingsInfo> GetViewsSettingsAsync(CancellationToken cancellationToken = default);
        Task<CharacterViewsSettingsInfo> SaveViewsSettingsAsync(CharacterViewsSettingsInfo request, CancellationToken cancellationToken = default);

        Task<CharactersRefreshSettingsInfo> GetRefreshSettingsAsync(CancellationToken cancellationToken = default);
        Task<CharactersRefreshSettingsInfo> SaveRefreshSettingsAsync(CharactersRefreshSettingsInfo request, CancellationToken cancellationToken = default);
    }
}
