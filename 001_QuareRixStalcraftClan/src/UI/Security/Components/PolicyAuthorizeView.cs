using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Security.Components
{
    /// <summary>Component for checking if the user is authorized for a policy.</summary>
    public sealed class PolicyAuthorizeView : PolicyAuthorizeViewCore
    {
        /// <summary>Delegate to perform additional authorization.</summary>
        [Parameter]
        public Func<Task<TypedAuthorizationResult>> AuthorizationDelegate
        {
            get;
            set;
        }

        /// <inheritdoc/>
        protected async override Task<TypedAuthorizationResult> PerformAuthorizationAsync(IEnumerable<Type> policies)
        {
            TypedAuthorizationResult result = await AuthService.AuthorizeAsync(AllPolicies);
            // The extra delegate runs only when the policy check succeeded. Its result then
            // replaces the policy result, so it can only narrow access.
            if (result.Succeeded && AuthorizationDelegate != null)
                result = await AuthorizationDelegate();
            return result;
        }
    }
}
