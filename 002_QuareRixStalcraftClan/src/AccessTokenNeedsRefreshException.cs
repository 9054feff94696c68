/*
 * Signals an expired access token as an HttpRequestException fixed to status 401 Unauthorized,
 * with the status also readable through IApiException.
 */
using System.Net;

namespace QuareRix.StalcraftClan;

[Serializable]
public sealed class AccessTokenNeedsRefreshException : HttpRequestException, IApiException
{
    HttpStatusCode? IApiException.StatusCode => StatusCode;

    public AccessTokenNeedsRefreshException() : base("Access token expired and login needs refreshing", null, HttpStatusCode.Unauthorized)
    { }
}
