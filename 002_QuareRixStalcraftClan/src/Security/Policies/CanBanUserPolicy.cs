/*
 * Decides whether the current user may ban or unban a given target user. The rules are applied in
 * a fixed order: the caller must be an admin, a Master Admin target is never allowed, and an Admin
 * target needs a Master Admin caller.
 */
using System;
using System.Linq;

namespace QuareRix.StalcraftClan.Security.Policies
{
    /// <summary>Authorization policy evaluating if currently logged-in accessor can ban or unban user.</summary>
    public sealed class CanBanUserPolicy : ITypedAuthorizationPolicy<IUser>
    {
        private readonly IUserContext _userContext;

        /// <summary>Creates new instance of <see cref="CanBanUserPolicy"/>.</summary>
        /// <param name="userContext">User context, providing current user and current user roles.</param>
        public CanBanUserPolicy(IUserContext userContext)
        {
            this._userContext = userContext;
        }

        /// <inheritdoc/>
        public Task<TypedAuthorizationResult> EvaluateAsync(IUser resource, CancellationToken cancellationToken = default)
        {
            if (this._userContext.IsAdmin() is not true)
                return TypedAuthorizationResult.Fail().AsTask();
            if (resource.Roles.Contains("Master Admin"))
                return TypedAuthorizationResult.Fail("Master Admin cannot be banned").AsTask();
            // For example, an Admin caller acting on an Admin target fails here, while a Master
            // Admin caller succeeds; a target with neither role passes for any admin.
            if (resource.Roles.Contains("Admin") && !this._userContext.CurrentUser.Roles.Contains("Master Admin"))
                return TypedAuthorizationResult.Fail("Only users with Master Admin can ban or unban users with Admin role").AsTask();
            return TypedAuthorizationResult.Success.AsTask();
        }
    }
}
