/*
 * Fetches per-region, per-faction clan statistics and their summary through the injected
 * IApiClient. The history range is checked before any request is made.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Clans;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Clans.Services
{
    public sealed class ClientClansStatisticsProvider : IClansStatisticsProvider
    {
        private readonly IApiClient _client;

        public ClientClansStatisticsProvider(IApiClient client)
        {
            this._client = client;
        }

        public Task<IEnumerable<RegionFactionClanStatisticsInfo>> GetRegionFactionStatisticsAsync(int historyDays = 0, CancellationToken cancellationToken = default)
        {
            // The method isn't async, so a negative value throws right at the call, before any
            // task exists, rather than when the task is awaited.
            if (historyDays < 0)
                throw new ArgumentOutOfRangeException(nameof(historyDays));

            string url = "clans/statistics";
            // Zero adds no history parameter at all. A value of 7, for example, gives
            // clans/statistics?historyDays=7.
            if (historyDays > 0)
                url = $"{url}?historyDays={historyDays}";
            return this._client.GetJsonAsync<IEnumerable<RegionFactionClanStatisticsInfo>>(url, cancellationToken);
        }

        public Task<ClansStatisticsSummary> GetClansStatisticsSummaryAsync(CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<ClansStatisticsSummary>("clans/statistics/summary", cancellationToken);
    }
}
