
/*
 * Allows assigning admin roles only when the current user holds the "Master Admin" role, and fails
 * with a reason message otherwise.
 */
namespace QuareRix.StalcraftClan.Security.Policies
{
    /// <summary>Authorization policy evaluating if currently logged-in accessor can assign admin roles to users.</summary>
    public sealed class CanAssignAdminRolesPolicy : ITypedAuthorizationPolicy
    {
        private readonly IUserContext _userContext;

        /// <summary>Creates new instance of <see cref="CanAssignAdminRolesPolicy"/>.</summary>
        /// <param name="userContext">User context, providing current user.</param>
        public CanAssignAdminRolesPolicy(IUserContext userContext)
        {
            this._userContext = userContext;
        }

        /// <inheritdoc/>
        public Task<TypedAuthorizationResult> EvaluateAsync(CancellationToken cancellationToken = default)
        {
            // The result depends only on this role, so a user who is an Admin but not a Master
            // Admin fails here.
            if (this._userContext.CurrentUser.HasRole("Master Admin") is not true)
                return TypedAuthorizationResult.Fail("Only Master Admin can assign admin roles").AsTask();
            return TypedAuthorizationResult.Success.AsTask();
        }
    }
}
