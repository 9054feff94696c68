/*
 * Fetches one character leaderboard for a region and category through the injected IApiClient,
 * with no caching or state of its own.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Characters.Services
{
    public sealed class ClientCharacterLeaderboardProvider : ICharacterLeaderboardProvider
    {
        private readonly IApiClient _client;

        public ClientCharacterLeaderboardProvider(IApiClient client)
        {
            this._client = client;
        }

        /// <summary>
        /// The route takes the region's ToStringFast form and the category's ID, as in
        /// characters/leaderboard/{region}/{categoryID}.
        /// </summary>
        public Task<IEnumerable<LeaderboardCharacterInfo>> GetAsync(CharacterLeaderboardCategory category, StalcraftRegion regions, CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<IEnumerable<LeaderboardCharacterInfo>>($"characters/leaderboard/{regions.ToStringFast()}/{category.ID}", cancellationToken);
    }
}
