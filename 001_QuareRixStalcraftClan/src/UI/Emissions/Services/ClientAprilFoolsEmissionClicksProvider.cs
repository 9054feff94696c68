/*
 * Client-side provider that records a click by posting a default JSON body to the emissions
 * april-fools-click endpoint through the shared API client.
 */
using System.Net;
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Emissions.Services
{
    public sealed class ClientAprilFoolsEmissionClicksProvider : IAprilFoolsEmissionClicksProvider
    {
        private readonly IApiClient _client;

        public ClientAprilFoolsEmissionClicksProvider(IApiClient client)
        {
            this._client = client;
        }

        public Task AddEmissionClickAsync(IPAddress address, CancellationToken cancellationToken = default)
            => _client.PostJsonAsync<HttpResponseMessage>("emissions/april-fools-click", default, cancellationToken);
    }
}
