/*
 * Fetches static game data over HTTP from the data source set as GithubBaseUrl: clan info, stat
 * definitions, achievements, the item listing and single item files. Each public method builds a
 * relative path, usually prefixed by the region's tree folder, and passes it to
 * SendGetRequestAsync, which sends a GET and deserializes the JSON body into the requested type.
 * The base address is read once in the constructor, so later option changes don't reach an
 * existing instance.
 */
using System.Net.Http;
using Microsoft.Extensions.Options;
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.StalcraftAPI.Services;

/// <inheritdoc cref="IStalcraftGithubApiHttpClient"/>
public sealed class StalcraftGithubApiHttpClient : IStalcraftGithubApiHttpClient
{
    private readonly HttpClient _client;

    public StalcraftGithubApiHttpClient(HttpClient client, IOptionsMonitor<StalcraftApiOptions> options)
    {
        this._client = client;
        // Relative paths resolve against this address, so it must end with a slash for the tree
        // folder to be appended rather than replace the last segment.
        this._client.BaseAddress = new Uri(options.CurrentValue.GithubBaseUrl);
    }

    /// <inheritdoc/>
    public Task<StalcraftApiClan> GetClanAsync(StalcraftRegion region, Guid id, CancellationToken cancellationToken = default)
        => this.SendGetRequestAsync<StalcraftApiClan>($"{region.ToUrlValue()}/clan/{id}/info", cancellationToken);

    /// <inheritdoc/>
    public Task<IEnumerable<StalcraftApiCharacterStatDefinition>> GetCharacterStatDefinitionsAsync(StalcraftRegion region, CancellationToken cancellationToken = default)
        => this.SendGetRequestAsync<IEnumerable<StalcraftApiCharacterStatDefinition>>($"{this.GetTree(region)}/stats.json", cancellationToken);

    /// <inheritdoc/>
    public Task<IEnumerable<StalcraftApiAchievement>> GetAchievementsAsync(StalcraftRegion region, CancellationToken cancellationToken = default)
        => this.SendGetRequestAsync<IEnumerable<StalcraftApiAchievement>>($"{this.GetTree(region)}/achievements.json", cancellationToken);

    /// <inheritdoc/>
    public Task<IEnumerable<StalcraftApiItemListing>> GetItemListingAsync(StalcraftRegion region, CancellationToken cancellationToken = default)
        => this.SendGetRequestAsync<IEnumerable<StalcraftApiItemListing>>($"{this.GetTree(region)}/listing.json", cancellationToken);

    /// <inheritdoc/>
    public Task<StalcraftApiItem> GetItemDataAsync(StalcraftRegion region, string dataPath, CancellationToken cancellationToken = default)
        => this.SendGetRequestAsync<StalcraftApiItem>($"{this.GetTree(region)}{dataPath}", cancellationToken);

    /// <summary>
    /// Only RU has its own tree; every other region reads from "global". Item data paths are
    /// appended directly, so "/items/a1.json" gives "global/items/a1.json".
    /// </summary>
    private string GetTree(StalcraftRegion region) => region switch
    {
        StalcraftRegion.RU => "ru",
        _ => "global"
    };

    /// <summary>
    /// Only errors that ShouldHandleAsStalcraftApiException accepts with isLoggedIn false, that is
    /// 5xx responses, are rewrapped as StalcraftApiException. Every other failure propagates
    /// unchanged.
    /// </summary>
    private async Task<TResponse> SendGetRequestAsync<TResponse>(string url, CancellationToken cancellationToken)
    {
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        try
        {
            return await this._client.SendJsonAsync<TResponse>(request, data: null, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
        catch (DetailedHttpRequestException ex) when (ex.ShouldHandleAsStalcraftApiException(false))
        {
            throw new StalcraftApiException(ex);
        }
    }
}
