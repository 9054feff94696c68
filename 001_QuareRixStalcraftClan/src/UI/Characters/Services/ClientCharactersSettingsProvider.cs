/*
 * Reads and saves two groups of character settings, views and refresh, through the injected
 * IApiClient. Each group uses one route for both its GET and its POST. Each save returns the
 * settings deserialized from the server's reply to the POST.
 */
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Characters.Services
{
    public sealed class ClientCharactersSettingsProvider : ICharactersSettingsProvider
    {
        private readonly IApiClient _client;

        public ClientCharactersSettingsProvider(IApiClient client)
        {
            this._client = client;
        }

        /// <summary>
        /// Views and refresh settings live on sibling routes under characters/settings, and each is
        /// fetched on its own.
        /// </summary>
        public Task<CharacterViewsSettingsInfo> GetViewsSettingsAsync(CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<CharacterViewsSettingsInfo>($"characters/settings/views", cancellationToken);
        public Task<CharactersRefreshSettingsInfo> GetRefreshSettingsAsync(CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<CharactersRefreshSettingsInfo>($"characters/settings/refresh", cancellationToken);

        /// <summary>
        /// The request object is posted as the body. The value returned is a new instance
        /// deserialized from the response, not the request object itself.
        /// </summary>
        public Task<CharacterViewsSettingsInfo> SaveViewsSettingsAsync(CharacterViewsSettingsInfo request, CancellationToken cancellationToken = default)
            => this._client.PostJsonAsync<CharacterViewsSettingsInfo>($"characters/settings/views", request, cancellationToken);
        public Task<CharactersRefreshSettingsInfo> SaveRefreshSettingsAsync(CharactersRefreshSettingsInfo request, CancellationToken cancellationToken = default)
            => this._client.PostJsonAsync<CharactersRefreshSettingsInfo>($"characters/settings/refresh", request, cancellationToken);
    }
}
