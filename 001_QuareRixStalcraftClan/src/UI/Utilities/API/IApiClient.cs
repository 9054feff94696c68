using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.UI.Utilities.API
{
    /// <summary>Client used to communicate with the API.</summary>
    public interface IApiClient
    {
        /// <summary>Sends a request to the API.</summary>
        /// <param name="request">Request to send.</param>
        /// <param name="data">Payload to include with the request.</param>
        /// <param name="sendAnonymously">If <see langword="true"/>, API key will not be included with the request, regardless of user being logged in.</param>
        /// <param name="cancellationToken">Used to cancel the request.</param>
        /// <returns>Response message.</returns>
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, object data, bool sendAnonymously = false, CancellationToken cancellationToken = default);
    }
}
