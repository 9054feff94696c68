using System.Threading;
using System.Threading.Tasks;

namespace System.Net.Http
{
    /// <summary>
    /// Provides extensions for <see cref="HttpResponseMessage"/>. 
    /// </summary>
    public static class HttpResponseMessageExtensions
    {
        /// <summary>
        /// Throws exception if <see cref="HttpResponseMessage.IsSuccessStatusCode"/> is <c>false</c>, including message content in its message.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>The reponse message</returns>
        /// <exception cref="DetailedHttpRequestException">Throw if response status code does not indicate success.</exception>
        public static async ValueTask<HttpResponseMessage> EnsureSuccessStatusCodeAsync(this HttpResponseMessage response, CancellationToken cancellationToken = default)
        {
            // A success response is returned as is, with its content unread and open.
            if (response.IsSuccessStatusCode)
                return response;

            // Reading the body can fail with ObjectDisposedException when the content was already
            // disposed; the catch below still throws the same exception type.
            try
            {
                // Stays null when the response has no content, so the exception then carries no
                // response text.
                string content = null;
                if (response.Content != null)
                {
                    // The body is read in full as a string so it can be kept in the exception
                    // after the content is disposed.
                    content = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false); ;
                    // The content is disposed after reading, so nothing later can read this
                    // response body.
                    response.Content.Dispose();
                }

                // This throw is not an ObjectDisposedException, so it passes the catch below
                // untouched.
                throw new DetailedHttpRequestException($"Response status code does not indicate success: {(int)response.StatusCode} ({response.ReasonPhrase}).", response, content);
            }
            catch (ObjectDisposedException)
            {
                // The placeholder text marks that the status was an error but the body could not
                // be read.
                throw new DetailedHttpRequestException($"Response status code does not indicate success: {(int)response.StatusCode} ({response.ReasonPhrase}).", response, "<content-disposed>");
            }
        }

        /// <summary>
        /// Throws exception if <see cref="HttpResponseMessage.IsSuccessStatusCode"/> is <c>false</c>, including message content in its message.
        /// </summary>
        /// <param name="detailedException">Whether the exception should be detailed or not</param>
        /// <returns>The reponse message</returns>
        /// <exception cref="DetailedHttpRequestException">Throw if response status code does not indicate success and <paramref name="detailedException"/> is <c>true</c>.</exception>
        public static HttpResponseMessage EnsureSuccessStatusCode(this HttpResponseMessage response, bool detailedException)
        {
            // With false, the standard framework check runs and throws the plain
            // HttpRequestException without body text.
            if (!detailedException)
            {
                // This throws on a non-success status, so the next line is reached only on
                // success.
                response.EnsureSuccessStatusCode();
                return response;
            }

            // A success response is returned with its content left open.
            if (response.IsSuccessStatusCode)
                return response;
            // The content is disposed without being read, so this exception carries no body text.
            response.Content?.Dispose();

            throw new DetailedHttpRequestException($"Response status code does not indicate success: {(int)response.StatusCode} ({response.ReasonPhrase}).", response);
        }
    }
}
