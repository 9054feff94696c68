/*
 * Client-side emission info provider that fetches the list of last emissions, or the last emission
 * for one region, as JSON from the server API.
 */
using QuareRix.StalcraftClan.Emissions;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Emissions.Services
{
    public sealed class ClientEmissionInfoProvider : IEmissionInfoProvider
    {
        private readonly IApiClient _client;

        public ClientEmissionInfoProvider(IApiClient client)
        {
            this._client = client;
        }

        public Task<IEnumerable<EmissionInfo>> GetLastEmissionsAsync(CancellationToken cancellationToken = default)
            => _client.GetJsonAsync<IEnumerable<EmissionInfo>>("emissions", cancellationToken);

        /// <summary>
        /// The region enum is formatted into the path by its name, for example emissions/RU.
        /// </summary>
        public Task<EmissionInfo> GetLastEmissionAsync(StalcraftRegion region, CancellationToken cancellationToken = default)
            => _client.GetJsonAsync<EmissionInfo>($"emissions/{region}", cancellationToken);
    }
}
