/*
 * Maps each character query and moderation action onto a relative API route and hands it to the
 * injected IApiClient, which performs the HTTP call and deserializes the JSON body into the
 * requested type. Nothing is kept beyond that client, so the calls are independent of each other
 * and may run in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Characters;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Characters.Services
{
    public sealed class ClientCharacterInfoProvider : ICharacterProvider
    {
        private readonly IApiClient _client;

        public ClientCharacterInfoProvider(IApiClient client)
        {
            this._client = client;
        }

        /// <summary>
        /// The region and name go into the path through plain string interpolation, with no
        /// trimming or escaping. For example, name Foo gives characters/{region}/Foo, or
        /// characters/{region}/Foo?view=true when addView is set.
        /// </summary>
        public Task<CharacterProfileInfo> GetAsync(StalcraftRegion region, string name, bool addView, CancellationToken cancellationToken = default)
        {
            string url = $"characters/{region}/{name}";
            if (addView)
                url += "?view=true";

            return this._client.GetJsonAsync<CharacterProfileInfo>(url, cancellationToken);
        }

        public Task<IEnumerable<CharacterClanHistoryDetailsInfo>> GetCharacterClanHistoryAsync(Guid characterID, CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<IEnumerable<CharacterClanHistoryDetailsInfo>>($"characters/{characterID}/clan/history", cancellationToken);

        /// <summary>
        /// The '?' is always added in front of the filter's query string, even when that string is
        /// empty.
        /// </summary>
        public Task<PaginatedResults<StoredCharacterInfo>> FindStoredCharactersAsync(CharacterSearchFilter filter, CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<PaginatedResults<StoredCharacterInfo>>("characters?" + filter.ToQueryString(), cancellationToken);

        public Task<CharactersSummary> GetSummaryAsync(CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<CharactersSummary>("characters/summary", cancellationToken);

        public Task<CharacterSettingsInfo> GetCharacterSettingsAsync(Guid id, CancellationToken cancellationToken = default)
            => this._client.GetJsonAsync<CharacterSettingsInfo>($"characters/{id}/settings", cancellationToken);

        /// <summary>
        /// The ban is posted to the character's bans collection. The response is read as the
        /// character's whole CharacterSettingsInfo, not just the new ban.
        /// </summary>
        public Task<CharacterSettingsInfo> AddCharacterBanAsync(Guid id, AddCharacterBanRequest request, CancellationToken cancellationToken = default)
            => this._client.PostJsonAsync<CharacterSettingsInfo>($"characters/{id}/settings/bans", request, cancellationToken);

        /// <summary>
        /// Removal sends a request body with the DELETE and returns the settings as the server
        /// sends them back afterwards.
        /// </summary>
        public Task<CharacterSettingsInfo> RemoveCharacterBanAsync(Guid characterID, Guid banID, RemoveCharacterBanRequest request, CancellationToken cancellationToken = default)
            => this._client.DeleteJsonAsync<CharacterSettingsInfo>($"characters/{characterID}/settings/bans/{banID}", request, cancellationToken);
    }
}
