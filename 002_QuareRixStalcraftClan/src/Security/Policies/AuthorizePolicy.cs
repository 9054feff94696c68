
/*
 * Baseline policy that passes for any logged-in user who is not banned, and fails with a readable
 * reason otherwise.
 */
namespace QuareRix.StalcraftClan.Security.Policies
{
    /// <summary>Authorization policies that requires any logged-in user.</summary>
    public class AuthorizePolicy : ITypedAuthorizationPolicy
    {
        private readonly IUserContext _userContext;

        /// <summary>Creates new instance of <see cref="AuthorizePolicy"/>.</summary>
        /// <param name="userContext">User context, providing logged-in status.</param>
        public AuthorizePolicy(IUserContext userContext)
        {
            this._userContext = userContext;
        }

        /// <inheritdoc/>
        public Task<TypedAuthorizationResult> EvaluateAsync(CancellationToken cancellationToken = default)
        {
            // Logged-in state is checked first, so CurrentUser is read only once a user is known
            // to be present.
            if (this._userContext.IsLoggedIn() is not true)
                return TypedAuthorizationResult.Fail("Not logged in.").AsTask();
            else if (this._userContext.CurrentUser.IsBanned)
                return TypedAuthorizationResult.Fail($"You're banned in {AppInfo.Name} system.").AsTask();
            // Reached only by a logged-in, unbanned user.
            return TypedAuthorizationResult.Success.AsTask();
        }
    }
}
