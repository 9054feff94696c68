/*
 * Delegating HTTP handler that, when the app is rendering on the client, reads the browser's user
 * agent through the JS function getUserAgent and adds it as the User-Agent header of each outgoing
 * request.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace QuareRix.StalcraftClan.UI.Utilities.API.Handlers;

public sealed class UserAgentHttpHandler : DelegatingHandler
{
    private readonly IJSRuntime _js;
    private readonly IRenderLocation _renderLocation;

    public UserAgentHttpHandler(IJSRuntime js, IRenderLocation renderLocation)
    {
        _js = js;
        _renderLocation = renderLocation;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // At any other render location the request is forwarded with its headers unchanged.
        if (_renderLocation.IsClient)
        {
            string ua = await _js.InvokeAsync<string>("getUserAgent");
            request.Headers.Add("User-Agent", ua);
        }
        return await base.SendAsync(request, cancellationToken);
    }
}
