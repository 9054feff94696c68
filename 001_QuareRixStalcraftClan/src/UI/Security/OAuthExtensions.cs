/*
 * Convenience overloads that start a Discord or Exbo login redirect with a new
 * OAuthRedirectContext, whose default constructor creates a fresh OAuthState with a newly
 * generated ID.
 */
using System.Threading;
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.UI.Security;
public static class DiscordLoginRedirectExtensions
{
    public static Task RedirectAsync(this IDiscordLoginRedirect service, CancellationToken cancellationToken = default)
        => service.RedirectAsync(new OAuthRedirectContext(), cancellationToken);
}

public static class ExboLoginRedirectExtensions
{
    public static Task RedirectAsync(this IExboLoginRedirect service, CancellationToken cancellationToken = default)
        => service.RedirectAsync(new OAuthRedirectContext(), cancellationToken);
}
