
/*
 * Grants access only to a logged-in user holding the role named exactly "Prototype Tester". Both
 * failure paths return a failure with no message.
 */
namespace QuareRix.StalcraftClan.Security.Policies
{
    /// <summary>Authorization policy evaluating if currently logged-in accessor can access prototypes and webhook events.</summary>
    public sealed class CanAccessPrototypesPolicy : ITypedAuthorizationPolicy
    {
        private readonly IUserContext _userContext;

        /// <summary>Creates new instance of <see cref="CanAccessPrototypesPolicy"/>.</summary>
        /// <param name="userContext">User context, providing current user.</param>
        public CanAccessPrototypesPolicy(IUserContext userContext)
        {
            this._userContext = userContext;
        }

        /// <inheritdoc/>
        public Task<TypedAuthorizationResult> EvaluateAsync(CancellationToken cancellationToken = default)
        {
            // Checked before the role lookup, so CurrentUser is never read for an anonymous
            // caller.
            if (this._userContext.IsLoggedIn() is not true)
                return TypedAuthorizationResult.Fail().AsTask();
            // Only this single role is accepted; admin status alone does not pass this policy.
            if (this._userContext.CurrentUser.HasRole("Prototype Tester") is not true)
                return TypedAuthorizationResult.Fail().AsTask();
            return TypedAuthorizationResult.Success.AsTask();
        }
    }
}
