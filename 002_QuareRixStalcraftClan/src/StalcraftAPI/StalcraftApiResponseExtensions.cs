/*
 * Decides which failed HTTP requests count as API errors: any 5xx response, and a 401 only when
 * the user was logged in.
 */
using Newtonsoft.Json;
using System.Net;

namespace QuareRix.StalcraftClan.StalcraftAPI;

public static class StalcraftApiResponseExtensions
{
    public static bool ShouldHandleAsStalcraftApiException(this HttpRequestException exception, bool isLoggedIn)
        => IsExternalServerError(exception) || IsLoggedOut(exception, isLoggedIn);

    /// <summary>
    /// Covers 500 through 599; a missing status code never matches.
    /// </summary>
    private static bool IsExternalServerError(HttpRequestException exception)
        => exception.StatusCode is HttpStatusCode status && (int)status >= 500 && (int)status < 600;

    /// <summary>
    /// A missing status code reads as 0 here, so it never counts as logged out.
    /// </summary>
    private static bool IsLoggedOut(HttpRequestException exception, bool isLoggedIn)
        => isLoggedIn && exception.StatusCode.GetValueOrDefault() == HttpStatusCode.Unauthorized;
}
