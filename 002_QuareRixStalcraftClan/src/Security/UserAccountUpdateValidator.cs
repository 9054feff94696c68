using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan.Security
{
    /// <summary>Validator that checks <see cref="UserAccountUpdateRequest"/> usernames and roles for validity.</summary>
    public static class UserAccountUpdateValidator
    {
        /// <summary>Max length of <see cref="UserAccountUpdateRequest.ExboLoginName"/>.</summary>
        public const int MaxLoginNameLength = 64;
        /// <summary>Max length of <see cref="UserAccountUpdateRequest.ExboDisplayName"/>.</summary>
        public const int MaxDisplayNameLength = 64;

        /// <summary>Checks if Exbo login name provided is valid.</summary>
        /// <param name="name">Name to check. Needs to be <b>sanitized</b> before passing in.</param>
        /// <returns>True if <paramref name="name"/> is valid, otherwise false.</returns>
        public static bool IsLoginNameValid(string name)
        {
            // Null, empty or whitespace-only names are rejected.
            if (string.IsNullOrWhiteSpace(name))
                return false;
            // Longer than 64 characters is rejected. Exactly 64 passes.
            if (name.Length > MaxLoginNameLength)
                return false;
            return true;
        }
        /// <summary>Checks if Exbo display name provided is valid.</summary>
        /// <param name="name">Name to check. Needs to be <b>sanitized</b> before passing in.</param>
        /// <returns>True if <paramref name="name"/> is valid, otherwise false.</returns>
        public static bool IsDisplayNameValid(string name)
        {
            // Null means no display name and is allowed.
            if (name == null)
                return true;
            if (name.Length > MaxDisplayNameLength)
                return false;
            return true;
        }

        /// <summary>Checks if set of roles is valid.</summary>
        /// <param name="roles">Roles to check. Needs to be <b>sanitized</b> before passing in.</param>
        /// <returns>True if all of <paramref name="roles"/> are valid, otherwise false.</returns>
        public static bool AreRolesValid(IEnumerable<string> roles)
        {
            // A null role list is treated as valid.
            if (roles == null)
                return true;
            return roles.All(IsRoleValid);
        }
        /// <summary>Checks if role is considered valid.</summary>
        /// <param name="role">Role to check.</param>
        /// <returns>True if <paramref name="role"/> is considered valid, otherwise false.</returns>
        public static bool IsRoleValid(string role)
        {
            // role must not be null. Surrounding spaces are ignored, but case is not, so "admin"
            // is invalid.
            role = role.Trim();
            return UserRoles.All.Contains(role);
        }

        /// <summary>Checks if update request is considered valid.</summary>
        /// <param name="request">Request to check</param>
        /// <returns>True if <paramref name="request"/> is valid, otherwise false.</returns>
        public static bool IsValid(UserAccountUpdateRequest request)
        {
            // Checks run in the order login name, display name, then roles. The first failure
            // decides the result.
            if (!IsLoginNameValid(request.ExboLoginName))
                return false;
            if (!IsDisplayNameValid(request.ExboDisplayName))
                return false;
            if (!AreRolesValid(request.Roles))
                return false;
            return true;
        }

        /// <summary>Throws <see cref="ValidationException"/> if update request is not valid</summary>
        /// <param name="request">Request to check</param>
        /// <exception cref="ValidationException">Update request is not valid</exception>
        public static void ThrowIfInvalid(UserAccountUpdateRequest request)
        {
            if (!IsLoginNameValid(request.ExboLoginName))
                throw new ValidationException($"'{request.ExboLoginName}' is not a valid EXBO login name.");
            if (!IsDisplayNameValid(request.ExboDisplayName))
                throw new ValidationException($"'{request.ExboDisplayName}' is not a valid EXBO display name.");
            // Null roles count as empty. The exception names the first invalid role.
            foreach (string role in request.Roles ?? Enumerable.Empty<string>())
                if (!IsRoleValid(role))
                    throw new ValidationException($"Role '{role}' is invalid.");
        }
    }
}
