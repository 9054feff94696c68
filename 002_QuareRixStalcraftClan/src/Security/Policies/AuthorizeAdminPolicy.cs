
/*
 * Authorization policy that succeeds only when the injected user context reports the current user
 * as an administrator, and otherwise fails without a message.
 */
namespace QuareRix.StalcraftClan.Security.Policies
{
    /// <summary>Authorization policies that requires administrator permissions.</summary>
    public sealed class AuthorizeAdminPolicy : ITypedAuthorizationPolicy
    {
        private readonly IUserContext _userContext;

        /// <summary>Creates new instance of <see cref="AuthorizeAdminPolicy"/>.</summary>
        /// <param name="userContext">User context, providing current user roles.</param>
        public AuthorizeAdminPolicy(IUserContext userContext)
        {
            this._userContext = userContext;
        }

        /// <inheritdoc/>
        public Task<TypedAuthorizationResult> EvaluateAsync(CancellationToken cancellationToken = default)
        {
            // Any answer from IsAdmin other than true fails, with no reason text; the cancellation
            // token is not used.
            if (this._userContext.IsAdmin() is not true)
                return TypedAuthorizationResult.Fail().AsTask();
            return TypedAuthorizationResult.Success.AsTask();
        }
    }
}
