/*
 * Carries the redirect URL, requested scopes and state for an OAuth login redirect; the
 * parameterless constructor supplies a new OAuthState.
 */
using System.Collections.Generic;

namespace QuareRix.StalcraftClan.UI.Security;

public class OAuthRedirectContext
{
    public string OAuthRedirectURL { get; set; }
    public IEnumerable<string> Scopes { get; set; }
    public OAuthState State { get; set; }

    public OAuthRedirectContext(OAuthState state)
    {
        this.State = state;
    }

    public OAuthRedirectContext() : this(new OAuthState()) { }
}
