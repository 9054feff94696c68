/*
 * Shows ChildContent only to users who pass AuthorizeAdminPolicy, and NotAuthorized to everyone
 * else. It does this by building a PolicyAuthorizeView in code and handing it the policy type and
 * three fragments. NotAuthorized appears both while the check is still running and after it fails,
 * so no separate loading markup is rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Security.Policies;
using QuareRix.StalcraftClan.Security;
using QuareRix.StalcraftClan.UI.Utilities;

namespace QuareRix.StalcraftClan.UI.Security.Components
{
    /// <summary>Component that renders its contents only if the user is admin.</summary>
    public class AdminOnly : ComponentBase
    {
        /// <summary>Content to be rendered when the user is not logged in admin.</summary>
        [Parameter]
        public RenderFragment? NotAuthorized
        {
            get;
            set;
        }

        /// <summary>Content to be rendered when the user is logged in as admin.</summary>
        [Parameter]
        public RenderFragment? ChildContent
        {
            get;
            set;
        }

        [Inject]
        private ICdnUrlResolver CdnUrlResolver
        {
            get;
            set;
        }

        [Inject]
        private ITypedAuthorizationService AuthService
        {
            get;
            set;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers 0 to 7 are fixed constants so that Blazor's diffing can match
            // frames across renders. They must stay unique within this method and must not be
            // computed at runtime.
            builder.OpenComponent<PolicyAuthorizeView>(0);
            // The policy is passed as a Type and PolicyAuthorizeView evaluates it, so changing the
            // required role means changing only this type argument.
            builder.AddComponentParameter(1, "PolicyType", typeof(AuthorizeAdminPolicy));
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.AddContent(3, ChildContent);
            }));
            // Authorizing is a plain RenderFragment with no context, because no authentication
            // state exists yet while the check is pending.
            builder.AddAttribute(4, "Authorizing", (RenderFragment)(content =>
            {
                content.AddContent(5, NotAuthorized);
            }));
            builder.AddAttribute(6, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.AddContent(7, NotAuthorized);
            }));
            builder.CloseComponent();
        }
    }

}
