/*
 * Sends Exbo sign-in, token refresh and logout calls to the auth endpoints and reads the JSON
 * reply. Each public method wraps its input in a request body, builds an HttpRequestMessage and
 * hands both to SendInternalAsync.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities.API;

namespace QuareRix.StalcraftClan.UI.Security.Services;

/// <summary>
/// Client-side sign-in, refresh and logout calls. Every request is sent anonymously, so none of them waits on a token refresh.
/// </summary>
public sealed class ClientAuthHandler : IAuthHandler
{
    private readonly IApiClient _client;

    public ClientAuthHandler(IApiClient client)
    {
        _client = client;
    }

    public async Task<LoginResponse> LoginWithExboAsync(string accessCode, CancellationToken cancellationToken = default)
    {
        LoginRequest request = new LoginRequest(accessCode);
        using HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, "auth/login");
        return await this.SendInternalAsync<LoginResponse>(message, request, cancellationToken);
    }

    public async Task<LoginResponse> RefreshWithExboAsync(string refreshToken, CancellationToken cancellationToken = default)
    {
        RefreshRequest request = new RefreshRequest(refreshToken);
        using HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, "auth/refresh");
        return await this.SendInternalAsync<LoginResponse>(message, request, cancellationToken);
    }

    public async Task LogoutAsync(string refreshToken, CancellationToken cancellationToken = default)
    {
        // Logout reuses RefreshRequest, so the refresh token is passed as the DELETE request's
        // data.
        RefreshRequest request = new RefreshRequest(refreshToken);
        using HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Delete, "auth/logout");
        // The deserialized result is awaited only to finish the call and is then discarded.
        await this.SendInternalAsync<HttpResponseMessage>(message, request, cancellationToken);
    }

    /// <summary>
    /// Unlike ApiClientExtensions.SendJsonAsync, this has no 404 catch, so every
    /// HttpRequestException or mapped exception from the client reaches the caller. The response is
    /// disposed once its content is read, while each caller disposes its own request message.
    /// </summary>
    private async Task<TResponse> SendInternalAsync<TResponse>(HttpRequestMessage request, object data, CancellationToken cancellationToken)
    {
        using HttpResponseMessage response = await _client.SendAsync(request, data, sendAnonymously: true, cancellationToken: cancellationToken).ConfigureAwait(false);
        return await response.Content.ReadAsJsonAsync<TResponse>(cancellationToken).ConfigureAwait(false);
    }
}
