using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using QuareRix.StalcraftClan.Security;

namespace QuareRix.StalcraftClan.UI.Security.Components
{
    /// <summary>Base for components that render content depending on typed policy checks.</summary>
    public abstract class PolicyAuthorizeViewCore : ComponentBase
    {
        private AuthenticationState _currentAuthenticationState;
        private bool? _isAuthorized;

        /// <summary>Type of the policy to check.</summary>
        [Parameter]
        public Type PolicyType
        {
            get;
            set;
        }

        /// <summary>Resource the policy is checked for, if any.</summary>
        [Parameter]
        public object Resource
        {
            get;
            set;
        }

        /// <summary>Content to be rendered when the user is authorized.</summary>
        [Parameter]
        public RenderFragment<AuthenticationState> Authorized
        {
            get;
            set;
        }

        /// <summary>Content to be rendered when the user is not authorized.</summary>
        [Parameter]
        public RenderFragment<AuthenticationState> NotAuthorized
        {
            get;
            set;
        }

        /// <summary>Content to be rendered while the check is running.</summary>
        [Parameter]
        public RenderFragment Authorizing
        {
            get;
            set;
        }

        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationState
        {
            get;
            set;
        }

        [Inject]
        protected ITypedAuthorizationService AuthService
        {
            get;
            set;
        }

        /// <summary>Every policy the user must pass.</summary>
        protected IEnumerable<Type> AllPolicies
            => this.PolicyType == null ? Enumerable.Empty<Type>() : new Type[] { this.PolicyType };

        /// <summary>Checks the given policies for the current user.</summary>
        protected abstract Task<TypedAuthorizationResult> PerformAuthorizationAsync(IEnumerable<Type> policies);

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_isAuthorized == null)
                builder.AddContent(0, this.Authorizing);
            else if (_isAuthorized == true)
                builder.AddContent(1, this.Authorized?.Invoke(_currentAuthenticationState));
            else
                builder.AddContent(2, this.NotAuthorized?.Invoke(_currentAuthenticationState));
        }

        /// <summary>
        /// Runs again whenever the cascaded authentication state changes, so the content follows
        /// sign-in and sign-out.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            _isAuthorized = null;
            _currentAuthenticationState = await this.AuthenticationState;
            _isAuthorized = (await this.PerformAuthorizationAsync(this.AllPolicies)).Succeeded;
        }
    }
}
