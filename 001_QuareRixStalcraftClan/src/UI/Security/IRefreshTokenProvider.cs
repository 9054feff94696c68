/*
 * Contract to get, set and clear a token string asynchronously, each call taking an optional
 * cancellation token.
 */
namespace QuareRix.StalcraftClan.UI.Security;

public interface IRefreshTokenProvider
{
    ValueTask<string> GetAsync(CancellationToken cancellationToken = default);
    ValueTask SetAsync(string token, CancellationToken cancellationToken = default);
    ValueTask ClearAsync(CancellationToken cancellationToken = default);
}
