/*
 * Represents an HTTP 409 Conflict for a stale resource version as an HttpRequestException, with
 * status readable through IApiException and a default message.
 */
using System.Net;

namespace QuareRix.StalcraftClan;

[Serializable]
public sealed class ResourceVersionConflictException : HttpRequestException, IApiException
{
    HttpStatusCode? IApiException.StatusCode => StatusCode;

    public ResourceVersionConflictException(string message) : base(message, null, HttpStatusCode.Conflict)
    { }

    public ResourceVersionConflictException() : this("This resource has been modified by an another user.") { }
}
