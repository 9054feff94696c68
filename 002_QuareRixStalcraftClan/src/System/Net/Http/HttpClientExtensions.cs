using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;

namespace System.Net.Http
{
    /// <summary>
    /// Provides extensions for <see cref="HttpClient"/>. 
    /// </summary>
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to <paramref name="request"/>, and sends it.
        /// </summary>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="request">The request to send</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<HttpResponseMessage> SendJsonAsync(this HttpClient client, HttpRequestMessage request, object data, CancellationToken cancellationToken = default)
        {
            // A null body sends the request with no content, which is how the GET overloads reuse
            // this path; any other value, including an empty object, is serialized and attached.
            if (data != null)
            {
                // Formatting.None keeps the body compact; the default serializer settings apply,
                // so member names and null handling follow Newtonsoft defaults.
                string jsonData = JsonConvert.SerializeObject(data, Formatting.None);
                // Content-Type is fixed to application/json with UTF-8 encoding, and any content
                // already on the request is replaced.
                request.Content = new StringContent(jsonData, Text.Encoding.UTF8, "application/json"); ;
            }
            // The inner await gets the response and the outer one checks its status, so a failed
            // status throws DetailedHttpRequestException with the body text instead of returning
            // the response.
            return await (await client.SendAsync(request, cancellationToken).ConfigureAwait(false))
                .EnsureSuccessStatusCodeAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to <paramref name="request"/>, sends it, and reads its response into a deserialized object.
        /// </summary>
        /// <typeparam name="TResponse">Type to deserialize response into</typeparam>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="request">The request to send</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<TResponse> SendJsonAsync<TResponse>(this HttpClient client, HttpRequestMessage request, object data, CancellationToken cancellationToken = default)
        {
            using HttpResponseMessage response = await SendJsonAsync(client, request, data, cancellationToken).ConfigureAwait(false);
            // The response is disposed when this method returns, so the body must be fully read
            // and deserialized before returning; an empty body can yield the default of TResponse.
            return await response.Content.ReadAsJsonAsync<TResponse>(cancellationToken);
        }

        /// <summary>
        /// Sends an HTTP GET request to the specified <paramref name="url"/>.
        /// </summary>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<HttpResponseMessage> GetJsonAsync(this HttpClient client, string url, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
            // The request is disposed when this method returns, but the returned response stays
            // open and the caller owns its disposal.
            return await SendJsonAsync(client, request, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends an HTTP GET request to the specified <paramref name="url"/>, and reads its response into a deserialized object.
        /// </summary>
        /// <typeparam name="TResponse">Type to deserialize response into</typeparam>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Deserialized response data</returns>
        public static async Task<TResponse> GetJsonAsync<TResponse>(this HttpClient client, string url, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
            // Passing null as data keeps GET requests without a body.
            return await SendJsonAsync<TResponse>(client, request, null, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to a new HTTP POST request to specified <paramref name="url"/>, and sends it.
        /// </summary>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<HttpResponseMessage> PostJsonAsync(this HttpClient client, string url, object data, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            // The caller owns the returned response and must dispose it; a null data sends a POST
            // without a body.
            return await SendJsonAsync(client, request, data, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to a new HTTP POST request to specified <paramref name="url"/>, sends it, and reads its response into a deserialized object.
        /// </summary>
        /// <typeparam name="TResponse">Type to deserialize response into</typeparam>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<TResponse> PostJsonAsync<TResponse>(this HttpClient client, string url, object data, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            // The response is read and disposed inside the shared overload, so only the
            // deserialized value leaves this method.
            return await SendJsonAsync<TResponse>(client, request, data, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to a new HTTP PUT request to specified <paramref name="url"/>, and sends it.
        /// </summary>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<HttpResponseMessage> PutJsonAsync(this HttpClient client, string url, object data, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, url);
            // The caller owns the returned response; a null data sends a PUT without a body.
            return await SendJsonAsync(client, request, data, cancellationToken).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to a new HTTP PUT request to specified <paramref name="url"/>, sends it, and reads its response into a deserialized object.
        /// </summary>
        /// <typeparam name="TResponse">Type to deserialize response into</typeparam>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<TResponse> PutJsonAsync<TResponse>(this HttpClient client, string url, object data, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, url);
            // Any non-success status throws before deserialization is tried.
            return await SendJsonAsync<TResponse>(client, request, data, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to a new HTTP PATCH request to specified <paramref name="url"/>, and sends it.
        /// </summary>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<HttpResponseMessage> PatchJsonAsync(this HttpClient client, string url, object data, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Patch, url);
            // The caller owns the returned response; a null data sends a PATCH without a body.
            return await SendJsonAsync(client, request, data, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to a new HTTP PATCH request to specified <paramref name="url"/>, sends it, and reads its response into a deserialized object.
        /// </summary>
        /// <typeparam name="TResponse">Type to deserialize response into</typeparam>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<TResponse> PatchJsonAsync<TResponse>(this HttpClient client, string url, object data, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Patch, url);
            // Any non-success status throws before deserialization is tried.
            return await SendJsonAsync<TResponse>(client, request, data, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to a new HTTP DELETE request to specified <paramref name="url"/>, and sends it.
        /// </summary>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<HttpResponseMessage> DeleteJsonAsync(this HttpClient client, string url, object data, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, url);
            // Unlike the other helpers, DELETE can carry a JSON body here; a null data sends it
            // without one.
            return await SendJsonAsync(client, request, data, cancellationToken).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Serializes given <paramref name="data"/>, adds it to a new HTTP DELETE request to specified <paramref name="url"/>, sends it, and reads its response into a deserialized object.
        /// </summary>
        /// <typeparam name="TResponse">Type to deserialize response into</typeparam>
        /// <param name="client">The <see cref="HttpClient"/></param>
        /// <param name="url">URL to send request to</param>
        /// <param name="data">Object to serialize</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>HTTP response</returns>
        public static async Task<TResponse> DeleteJsonAsync<TResponse>(this HttpClient client, string url, object data, CancellationToken cancellationToken = default)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, url);
            // Any non-success status throws before deserialization is tried.
            return await SendJsonAsync<TResponse>(client, request, data, cancellationToken).ConfigureAwait(false);
        }
    }
}
