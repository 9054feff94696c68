/*
 * JSON helpers over IApiClient that build a GET, POST, PUT or DELETE request message, send it with
 * optional data and deserialize the reply. Every generic helper goes through SendJsonAsync, which
 * turns a plain 404 into the default value. The request message is disposed when each helper
 * returns.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.UI.Utilities.API;
public static class ApiClientExtensions
{
    /// <summary>
    /// Sends without requesting anonymous mode and reads the body as TResponse; the response is
    /// disposed after reading.
    /// </summary>
    public static async Task<TResponse> SendJsonAsync<TResponse>(this IApiClient client, HttpRequestMessage request, object data, CancellationToken cancellationToken = default)
    {
        try
        {
            using HttpResponseMessage response = await client.SendAsync(request, data, cancellationToken: cancellationToken).ConfigureAwait(false);
            return await response.Content.ReadAsJsonAsync<TResponse>(cancellationToken).ConfigureAwait(false);
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
        {
            // Only an HttpRequestException carrying 404 lands here. RequestExceptionsHttpHandler
            // throws that type for failures without a recognised Exception-Type header, while a
            // 404 that names NotFoundException is raised as NotFoundException and still
            // propagates.
            return default;
        }
    }

    public static async Task<TResponse> GetJsonAsync<TResponse>(this IApiClient client, string url, CancellationToken cancellationToken = default)
    {
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        // GET passes null data.
        return await SendJsonAsync<TResponse>(client, request, null, cancellationToken).ConfigureAwait(false);
    }

    public static async Task<TResponse> PostJsonAsync<TResponse>(this IApiClient client, string url, object data = null, CancellationToken cancellationToken = default)
    {
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
        return await SendJsonAsync<TResponse>(client, request, data, cancellationToken).ConfigureAwait(false);
    }

    public static async Task<TResponse> PutJsonAsync<TResponse>(this IApiClient client, string url, object data, CancellationToken cancellationToken = default)
    {
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, url);
        return await SendJsonAsync<TResponse>(client, request, data, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the raw response without reading or disposing it, so the caller owns and disposes
    /// it; no 404 catch applies here.
    /// </summary>
    public static async Task<HttpResponseMessage> DeleteJsonAsync(this IApiClient client, string url, object data = null, CancellationToken cancellationToken = default)
    {
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, url);
        return await client.SendAsync(request, data, cancellationToken: cancellationToken).ConfigureAwait(false);
    }

    public static async Task<TResponse> DeleteJsonAsync<TResponse>(this IApiClient client, string url, object data = null, CancellationToken cancellationToken = default)
    {
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, url);
        return await SendJsonAsync<TResponse>(client, request, data, cancellationToken).ConfigureAwait(false);
    }
}
