/*
 * Fetches leaderboard characters for a category. The regions argument is a [Flags] enum, so
 * combined values such as Global can be expressed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace QuareRix.StalcraftClan.Characters
{
    public interface ICharacterLeaderboardProvider
    {
        Task<IEnumerable<LeaderboardCharacterInfo>> GetAsync(CharacterLeaderboardCategory category, StalcraftRegion regions, CancellationToken cancellationToken = default);
    }
}
