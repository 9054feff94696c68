/*
 * Represents an HTTP 404 Not Found failure as an HttpRequestException, with status readable
 * through IApiException and a default message available.
 */
using System.Net;

namespace QuareRix.StalcraftClan;

[Serializable]
public sealed class NotFoundException : HttpRequestException, IApiException
{
    HttpStatusCode? IApiException.StatusCode => StatusCode;

    public NotFoundException(string message) : base(message, null, HttpStatusCode.NotFound)
    { }

    public NotFoundException() : this("Requested entity not found") { }
}
