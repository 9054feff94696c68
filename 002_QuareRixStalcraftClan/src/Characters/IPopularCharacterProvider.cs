/*
 * Gets the popular characters list and resets one character's views by ID.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace QuareRix.StalcraftClan.Characters
{
    public interface IPopularCharacterProvider
    {
        Task<PopularCharactersInfo> GetAsync(CancellationToken cancellationToken = default);

        Task ResetViewsAsync(Guid characterID, CancellationToken cancellationToken = default);
    }
}
