using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Security;
using QuareRix.Utilities;

namespace QuareRix.StalcraftClan.UI.Utilities.API.Services;

/// <summary>
/// Typed HTTP client behind <see cref="IApiClient"/>. Relative request paths resolve against the
/// site's "api/" folder, bodies go out as Json.NET JSON with the default settings, and the user's
/// access token is added unless the request is sent anonymously.
/// </summary>
public sealed class ApiHttpClient : IApiClient
{
    private readonly HttpClient _client;
    private readonly IAuthStateProvider _authState;
    private readonly IRefreshTokenProvider _refreshTokenProvider;
    private readonly ILockProvider _refreshLock;

    public ApiHttpClient(HttpClient client, NavigationManager navigation, IAuthStateProvider authState,
        IRefreshTokenProvider refreshTokenProvider, ILockProvider<ApiHttpClient> refreshLock)
    {
        _client = client;
        _authState = authState;
        _refreshTokenProvider = refreshTokenProvider;
        _refreshLock = refreshLock;
        // The API shares the origin with the pages, under its own prefix, because paths such as
        // "clans" are page routes too.
        _client.BaseAddress = new Uri(navigation.BaseUri + "api/");
    }

    /// <inheritdoc/>
    public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, object data, bool sendAnonymously = false, CancellationToken cancellationToken = default)
    {
        if (data != null)
            request.Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

        if (!sendAnonymously)
        {
            await this.RefreshIfExpiredAsync(cancellationToken).ConfigureAwait(false);
            if (_authState.AccessToken is string accessToken)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        }

        // The whole body is buffered (the default completion option), because ReadAsJsonAsync
        // rewinds the content stream.
        return await _client.SendAsync(request, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Refreshes a signed-in user's expired access token. Concurrent callers wait on one lock, so
    /// the stored refresh token is used only once.
    /// </summary>
    private async Task RefreshIfExpiredAsync(CancellationToken cancellationToken)
    {
        if (_authState.AccessToken == null || _authState.ExpirationTime > DateTime.UtcNow)
            return;

        await _refreshLock.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            if (_authState.AccessToken == null || _authState.ExpirationTime > DateTime.UtcNow)
                return;
            string refreshToken = await _refreshTokenProvider.GetAsync(cancellationToken).ConfigureAwait(false);
            if (!string.IsNullOrWhiteSpace(refreshToken))
                await _authState.RefreshWithExboAsync(refreshToken, cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            _refreshLock.Release();
        }
    }
}
