/*
 * Same three members as the Discord redirect contract: OAuth redirect from a context, generic
 * state validation against an OAuthState subtype, and state clearing.
 */
namespace QuareRix.StalcraftClan.UI.Security;

public interface IExboLoginRedirect
{
    Task RedirectAsync(OAuthRedirectContext context, CancellationToken cancellationToken = default);
    Task<bool> ValidateStateAsync<T>(string state, CancellationToken cancellationToken = default) where T : OAuthState;
    Task ClearState(CancellationToken cancellationToken = default);
}
