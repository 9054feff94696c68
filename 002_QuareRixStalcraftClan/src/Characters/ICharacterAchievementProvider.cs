/*
 * Asynchronously looks up an achievement by ID within a region, with optional cancellation.
 */
using System.Threading.Tasks;
using System.Threading;

namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharacterAchievementProvider
    {
        Task<ICharacterAchievement> GetAchievementAsync(string id, StalcraftRegion region, CancellationToken cancellationToken = default);
    }
}
