using System;
using System.Security.Claims;
using System.Security.Principal;

namespace QuareRix.StalcraftClan.Security
{
    /// <summary>
    /// Holds the signed-in user and raises events when that user changes.
    /// </summary>
    public sealed class UserContext : IUserContext
    {
        /// <inheritdoc/>
        public IUser CurrentUser { get; private set; }

        /// <inheritdoc/>
        public event EventHandler<IUser> LoggedIn;
        /// <inheritdoc/>
        public event EventHandler LoggedOut;

        /// <inheritdoc/>
        public void LoginUser(IUser user)
        {
            // Set before the event is raised, so handlers that read CurrentUser see the new user.
            this.CurrentUser = user;
            this.LoggedIn?.Invoke(this, user);
        }

        /// <inheritdoc/>
        public void LogoutUser()
        {
            // Cleared before LoggedOut is raised, so handlers already see no user.
            this.CurrentUser = null;
            this.LoggedOut?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class UserContextExtensions
    {
        /// <summary>Checks whether user is logged in.</summary>
        /// <returns>True if user context is logged in, otherwise false.</returns>
        public static bool IsLoggedIn(this IUserContext context) => context?.CurrentUser != null;

        /// <summary>Checks whether current user should be able to manage other <see cref="IUser"/> accounts.</summary>
        /// <returns>True if current user is Admin.</returns>
        public static bool IsAdmin(this IUserContext context) =>
            IsLoggedIn(context) && (context.CurrentUser.HasRole(UserRoles.MasterAdmin) || context.CurrentUser.HasRole(UserRoles.Admin));

        /// <summary>
        /// Returns instance of <see cref="ClaimsPrincipal"/> with current user data.
        /// </summary>
        /// <param name="context">User context (or null).</param>
        /// <returns>Current login state, encompassed in <see cref="ClaimsPrincipal"/>.</returns>
        public static ClaimsPrincipal ToClaimsPrincipal(this IUserContext context)
        {
            // A null context or no user gives an empty, unauthenticated principal.
            if (context?.CurrentUser is null)
                return new ClaimsPrincipal();
            // The name claim type is "sub" and the role claim type is "roles", so Identity.Name
            // and IsInRole read those claims.
            ClaimsIdentity identity = new ClaimsIdentity("Bearer", "sub", "roles");
            identity.AddClaim(new Claim("sub", context.CurrentUser.ID.ToString()));
            // CurrentUser.Roles must not be null.
            foreach (string role in context.CurrentUser.Roles)
                identity.AddClaim(new Claim("roles", role));
            return new ClaimsPrincipal(identity);
        }

        /// <summary>
        /// Throws <see cref="AccessForbiddenException"/> if current user is not an admin.
        /// </summary>
        public static void ThrowIfNotAdmin(this IUserContext context)
        {
            // A null context counts as not admin and throws.
            if (!context.IsAdmin())
                throw new AccessForbiddenException();
        }
    }
}
