/*
 * Exception for banned users that carries HTTP 403 Forbidden and exposes that status through
 * IApiException.
 */
using System.Net;
using System.Net.Http;

namespace QuareRix.StalcraftClan.Security
{
    public sealed class UserBannedException : HttpRequestException, IApiException
    {
        public UserBannedException() : base("You are banned", null, HttpStatusCode.Forbidden) { }
        HttpStatusCode? IApiException.StatusCode => this.StatusCode;
    }
}
