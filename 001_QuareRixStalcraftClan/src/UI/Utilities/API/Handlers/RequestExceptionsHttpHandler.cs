/*
 * Delegating HTTP handler that turns each non-success API response into an exception. It logs the
 * status, reads the body as the message, and picks an exception type from the server's
 * Exception-Type header. Otherwise it falls back to HttpRequestException with the status code,
 * which ApiClientExtensions checks for 404.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

namespace QuareRix.StalcraftClan.UI.Utilities.API.Handlers;

public sealed class RequestExceptionsHttpHandler : DelegatingHandler
{
    private readonly ILogger _log;

    public RequestExceptionsHttpHandler(ILogger<RequestExceptionsHttpHandler> log)
    {
        _log = log;
    }

    /// <summary>
    /// Blocks on the async path, so synchronous sends get the same error translation.
    /// </summary>
    protected override HttpResponseMessage Send(HttpRequestMessage request, CancellationToken cancellationToken)
        => SendAsync(request, cancellationToken).GetAwaiter().GetResult();
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            _log.LogError("API request failed with code {StatusCode} ({Status})", (int)response.StatusCode, response.ReasonPhrase);
            string responseText = null;
            string contentText = null;

            if (response.Content != null)
            {
                // The body is read before the content is disposed, so its text can go into the
                // exception message.
                contentText = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                responseText = contentText;
            }
            // An empty or whitespace body is replaced by a message built from the reason phrase.
            if (string.IsNullOrWhiteSpace(responseText))
                responseText = $"API request failed - {response.ReasonPhrase}";
            response.Content?.Dispose();

            // The checks run in this order, so when the header lists several types the earliest
            // check wins. For example, a header with both NotFoundException and
            // ValidationException throws NotFoundException.
            if (response.Headers.TryGetValues("Exception-Type", out IEnumerable<string> exceptionTypes))
            {
                if (exceptionTypes.Contains("UserBannedException"))
                    throw new StalcraftClan.Security.UserBannedException();
                if (exceptionTypes.Contains("AccessForbiddenException"))
                    throw new AccessForbiddenException(responseText);
                if (exceptionTypes.Contains("NotFoundException"))
                    throw new NotFoundException(responseText);
                if (exceptionTypes.Contains("ValidationException"))
                    throw new ValidationException(responseText);
                if (exceptionTypes.Contains("ResourceVersionConflictException"))
                    throw new ResourceVersionConflictException(responseText);
                if (exceptionTypes.Contains("AccessTokenNeedsRefreshException"))
                    throw new AccessTokenNeedsRefreshException();
                if (exceptionTypes.Contains("StalcraftApiException"))
                    throw new StalcraftClan.StalcraftAPI.StalcraftApiException(new System.Net.Http.DetailedHttpRequestException("Stalcraft server responded with an error", response, contentText));
            }
            // This is reached when the header is missing or names no recognised type.
            throw new HttpRequestException(responseText, null, response.StatusCode);
        }
        return response;
    }
}
