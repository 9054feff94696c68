using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace QuareRix.StalcraftClan.Security
{
    /// <summary>Represents a request to update user properties.</summary>
    public sealed class UserAccountUpdateRequest : ISanitizable, IEquatable<UserAccountUpdateRequest>
    {
        /// <inheritdoc cref="UserAccountInfo.ExboLoginName"/>
        [JsonProperty("loginName")]
        public string ExboLoginName { get; set; }
        /// <inheritdoc cref="UserAccountInfo.ExboDisplayName"/>
        [JsonProperty("displayName")]
        public string ExboDisplayName { get; set; }
        /// <inheritdoc cref="UserAccountInfo.IsBanned"/>
        [JsonProperty("banned", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(false)]
        public bool IsBanned { get; set; }
        /// <inheritdoc cref="UserAccountInfo.Roles"/>
        [JsonProperty("roles")]
        public ICollection<string> Roles { get; set; }
        /// <inheritdoc cref="UserAccountInfo.ResourceVersion"/>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; init; } = Guid.Empty;

        /// <summary>
        /// Creates new instance of <see cref="UserAccountUpdateRequest"/>.
        /// </summary>
        public UserAccountUpdateRequest()
        {
            // Roles starts as an empty set, never null, so HasRoleChanged and Equals work before
            // Sanitize runs.
            this.Roles = new HashSet<string>();
        }

        /// <summary>
        /// Creates new instance of <see cref="UserAccountUpdateRequest"/>.
        /// </summary>
        /// <param name="account">User to use values from.</param>
        public UserAccountUpdateRequest(UserAccountInfo account)
        {
            this.ExboLoginName = account.ExboLoginName;
            this.ExboDisplayName = account.ExboDisplayName;
            this.IsBanned = account.IsBanned;
            // A null role list on the account becomes an empty set. The set is a new collection,
            // so adding to it leaves the account's list unchanged.
            this.Roles = new HashSet<string>(account.Roles ?? Enumerable.Empty<string>());
            // Copied so the request carries the version of the account it was built from.
            this.ResourceVersion = account.ResourceVersion;
        }

        /// <summary>Checks if role has been added or removed (changed).</summary>
        /// <param name="role">Role to check for.</param>
        /// <param name="originalValues">Original role values to compare to.</param>
        /// <returns>True if role has been changed from the original values, otherwise false.</returns>
        public bool HasRoleChanged(string role, IEnumerable<string> originalValues)
        {
            // originalValues must not be null.
            bool originalHas = originalValues.Contains(role);
            // Compares presence only. For example, original {Admin} and current {} means Admin has
            // changed.
            bool has = this.Roles.Contains(role);
            return has != originalHas;
        }
        /// <inheritdoc cref="HasRoleChanged(string, IEnumerable{string})"/>
        public bool HasRoleChanged(string role, IUser account) => this.HasRoleChanged(role, account.Roles);

        /// <summary>Sanitizes the value.</summary>
        public void Sanitize()
        {
            // Exbo login name cannot be null. The server will reject it with an exception
            this.ExboLoginName = this.ExboLoginName.Trim();
            // A blank display name becomes null, which IsDisplayNameValid accepts.
            this.ExboDisplayName = String.IsNullOrWhiteSpace(this.ExboDisplayName) ? null : this.ExboDisplayName.Trim();
            this.Roles = SanitizeRoles(this.Roles);
        }

        /// <summary>
        /// Drops blanks, trims, keeps only known roles, and removes duplicates. Null becomes an
        /// empty set. For example, [" Admin ", "admin", "", "Admin"] becomes {"Admin"}. Matching is
        /// case sensitive.
        /// </summary>
        private static HashSet<string> SanitizeRoles(IEnumerable<string> roles) =>
            roles?
                .Where(r => !String.IsNullOrWhiteSpace(r))
                .Select(r => r.Trim())
                .Intersect(UserRoles.All)
                .ToHashSet() ?? new HashSet<string>();

        /// <inheritdoc/>
        public override bool Equals(object obj) => this.Equals(obj as UserAccountUpdateRequest);
        /// <inheritdoc/>
        public bool Equals(UserAccountUpdateRequest other)
        {
            // ResourceVersion is left out of equality and the hash code.
            return other is not null
                && this.ExboLoginName == other.ExboLoginName
                && this.ExboDisplayName == other.ExboDisplayName
                && this.IsBanned == other.IsBanned
                && this.Roles.Same(other.Roles, true);
        }
        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(
            this.ExboLoginName,
            this.ExboDisplayName,
            this.IsBanned,
            this.Roles?.Count ?? 0);

        public static bool operator ==(UserAccountUpdateRequest left, UserAccountUpdateRequest right) => EqualityComparer<UserAccountUpdateRequest>.Default.Equals(left, right);
        public static bool operator !=(UserAccountUpdateRequest left, UserAccountUpdateRequest right) => !(left == right);
    }
}
