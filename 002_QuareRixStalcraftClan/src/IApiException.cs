/*
 * An error raised by an API call, with an optional HTTP status code and a message.
 */
using System.Net;

namespace QuareRix.StalcraftClan
{
    public interface IApiException
    {
        HttpStatusCode? StatusCode { get; }
        string Message { get; }
    }
}
