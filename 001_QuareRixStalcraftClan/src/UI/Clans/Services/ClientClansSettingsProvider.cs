/*
 * Loads and saves the clan views settings through the injected IApiClient, both on the
 * clans/settings/views route.
 */
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Clans.Services
{
    public sealed class ClientClansSettingsProvider : IClansSettingsProvider
    {
        private readonly IApiClient _client;

        public ClientClansSettingsProvider(IApiClient client)
        {
            this._client = client;
        }

        public Task<ClanViewsSettingsInfo> GetViewsSettingsAsync(CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<ClanViewsSettingsInfo>($"clans/settings/views", cancellationToken);

        /// <summary>
        /// Saving posts the whole settings object and returns the copy the server sends back,
        /// deserialized from its response.
        /// </summary>
        public Task<ClanViewsSettingsInfo> SaveViewsSettingsAsync(ClanViewsSettingsInfo request, CancellationToken cancellationToken = default)
            => this._client.PostJsonAsync<ClanViewsSettingsInfo>($"clans/settings/views", request, cancellationToken);
    }
}
