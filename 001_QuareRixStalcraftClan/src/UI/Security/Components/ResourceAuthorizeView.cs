using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Security.Components
{
    /// <summary>Component for checking if the user is authorized for a policy for a resource.</summary>
    public class ResourceAuthorizeView<TResource> : PolicyAuthorizeViewCore
    {
        /// <summary>Delegate to perform additional authorization.</summary>
        [Parameter]
        public Func<TResource, Task<TypedAuthorizationResult>> AuthorizationDelegate
        {
            get;
            set;
        }

        /// <inheritdoc/>
        protected async override Task<TypedAuthorizationResult> PerformAuthorizationAsync(IEnumerable<Type> policies)
        {
            // Resource must be a TResource, or null for reference types; any other type makes this
            // cast throw.
            TypedAuthorizationResult result = await AuthService.AuthorizeAsync<TResource>((TResource)this.Resource, AllPolicies);
            // The delegate runs only after the policy check succeeds, and its result replaces the
            // policy result.
            if (result.Succeeded && AuthorizationDelegate != null)
                result = await AuthorizationDelegate((TResource)this.Resource);
            return result;
        }
    }
}
