/*
 * Reads the result of the last clan import and starts a new one through the injected IApiClient,
 * keeping no state of its own.
 */
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Clans.Services
{
    public sealed class ClientClansImporter : IClansImporter
    {
        private readonly IApiClient _client;

        public ClientClansImporter(IApiClient client)
        {
            this._client = client;
        }

        public Task<ClanImportResultInfo> GetLastImportAsync(CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<ClanImportResultInfo>("clans/imports/last", cancellationToken);

        /// <summary>
        /// The POST sends no body, and the outcome of the import comes back in the response.
        /// </summary>
        public Task<ClanImportResultInfo> PerformImportAsync(CancellationToken cancellationToken = default)
            => this._client.PostJsonAsync<ClanImportResultInfo>("clans/imports", cancellationToken: cancellationToken);
    }
}
