/*
 * Reads the popular-characters list and resets one character's views through the injected
 * IApiClient, keeping no state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Characters.Services
{
    public sealed class ClientCharacterViewsProvider : IPopularCharacterProvider
    {
        private readonly IApiClient _client;

        public ClientCharacterViewsProvider(IApiClient client)
        {
            this._client = client;
        }

        public Task<PopularCharactersInfo> GetAsync(CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<PopularCharactersInfo>("characters/popular", cancellationToken);

        /// <summary>
        /// The DELETE has no body. Its response is read as object and dropped, since the returned
        /// Task has no result.
        /// </summary>
        public Task ResetViewsAsync(Guid id, CancellationToken cancellationToken = default)
            => this._client.DeleteJsonAsync<object>($"characters/popular/{id}", cancellationToken: cancellationToken);
    }
}
