/*
 * Represents an HTTP 403 Forbidden failure as an HttpRequestException whose status is also exposed
 * through IApiException; the parameterless constructor supplies a default message.
 */
using System.Net;

namespace QuareRix.StalcraftClan;

[Serializable]
public sealed class AccessForbiddenException : HttpRequestException, IApiException
{
    HttpStatusCode? IApiException.StatusCode => StatusCode;

    public AccessForbiddenException(string message) : base(message, null, HttpStatusCode.Forbidden)
    { }

    public AccessForbiddenException() : this("You have no permissions to perform this action") { }
}
