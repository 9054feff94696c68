/*
 * Reports invalid input as an HttpRequestException with status 400 Bad Request, readable through
 * IApiException.
 */
using System.Net;

namespace QuareRix.StalcraftClan;

[Serializable]
public sealed class ValidationException : HttpRequestException, IApiException
{
    HttpStatusCode? IApiException.StatusCode => StatusCode;

    public ValidationException(string message) : base(message, null, HttpStatusCode.BadRequest)
    { }
}
