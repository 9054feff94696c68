/*
 * Describes a paged search for user accounts by name, an ID string, required roles and a sort
 * order, and turns itself into query-string parameters. The single ID text is read two ways, as a
 * Base64 GUID for AccountID and as a number for ExboID, and setting either of those rewrites ID.
 * Name and ID are trimmed on assignment and blank values become null, so equality, hashing and the
 * query string all see normalised text.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.Utilities;
using System.ComponentModel.DataAnnotations;

namespace QuareRix.StalcraftClan.Security
{
    public sealed class UserAccountSearchFilter : PaginationFilter, IEquatable<UserAccountSearchFilter>, ICloneable
    {
        /// <summary>Max length allowed for <see cref="Name"/> value.</summary>
        public const int MaxNameLength = 100;
        /// <summary>Max length allowed for <see cref="ID"/> value.</summary>
        public const int MaxIdLength = 36;
        /// <summary>Max roles allowed for <see cref="Roles"/> value.</summary>
        public const int MaxRoles = 10;
        /// <summary>Default sort to use.</summary>
        public const UserSort DefaultSort = UserSort.FirstLoginDateDesc;

        private string _name;
        /// <summary>
        /// Backing text shared by ID, AccountID and ExboID alike.
        /// </summary>
        private string _id;

        /// <inheritdoc/>
        public override int MaxLimit => 25;

        /// <summary>User name or ID.</summary>
        [MaxLength(MaxNameLength)]
        public string Name
        {
            get => _name;
            // Null or whitespace-only input is stored as null, and input such as "  Bob " is
            // stored as "Bob".
            set => _name = String.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        /// <summary>User search ID.</summary>
        [MaxLength(MaxIdLength)]
        public string ID
        {
            get => _id;
            set => _id = String.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        /// <inheritdoc cref="UserAccountInfo.ID"/>
        [JsonIgnore]
        public Guid? AccountID
        {
            get
            {
                // Returns null unless the ID text parses as a Base64 GUID.
                if (Base64Guid.TryParse(_id, out Base64Guid guid))
                    return guid;
                return null;
            }
            set
            {
                // Assigning null leaves the current ID in place instead of clearing it.
                if (value.HasValue)
                    ID = value.Value.ToBase64GuidString();
            }
        }

        /// <inheritdoc cref="UserAccountInfo.ExboID"/>
        [JsonIgnore]
        public long? ExboID
        {
            get
            {
                // An ID of "12345" gives 12345, while text containing letters or no ID at all
                // gives null.
                if (Int64.TryParse(_id, out long exboID))
                    return exboID;
                return null;
            }
            set
            {
                if (value.HasValue)
                    ID = value.Value.ToString();
            }
        }

        /// <summary>Roles the user must have. User must have <b>all of specified roles</b>. Case sensitive.</summary>
        [MaxLength(MaxRoles)]
        public ICollection<string> Roles { get; set; } = new List<string>();

        /// <summary>Account user sorting method.</summary>
        public UserSort Sort { get; set; }

        /// <summary>Duplicate of <see cref="Name"/>, escaped for regular expression in MongoDB.</summary>
        public string RegexEscapedName
        {
            get
            {
                if (Name is null)
                    return null;
                // Escapes regex metacharacters so the name is matched literally; for example,
                // "a.b" becomes "a\.b".
                return Regex.Escape(Name);
            }
        }

        /// <summary>
        /// Creates new instance of <see cref="UserAccountSearchFilter"/>.
        /// </summary>
        public UserAccountSearchFilter() : base()
        {
            // A new filter asks for the largest page allowed, 25 accounts.
            this.Limit = this.MaxLimit;
        }

        /// <inheritdoc/>
        protected override void OnBuildingQueryString(IList<QueryStringParam> queryParams)
        {
            if (!String.IsNullOrWhiteSpace(this.Name))
                queryParams.Add(new QueryStringParam(nameof(Name), this.Name));
            // The ID goes out under the key "id", while Name, Roles and Sort use their property
            // names as keys.
            if (this.ID is not null)
                queryParams.Add(new QueryStringParam("id", this.ID));
            if (this.Roles is not null)
                foreach (string role in this.Roles)
                    queryParams.Add(new QueryStringParam(nameof(Roles), role));
            // A Sort equal to the enum's zero value is left out of the query string.
            if (this.Sort != default(UserSort))
                queryParams.Add(new QueryStringParam(nameof(Sort), this.Sort.ToStringFast()));
        }

        /// <inheritdoc/>
        public override bool Equals(object obj) => this.Equals(obj as UserAccountSearchFilter);
        /// <inheritdoc/>
        public bool Equals(UserAccountSearchFilter other)
        {
            if (other is null)
                return false;
            // AccountID and ExboID are computed from ID, so they agree whenever the IDs agree.
            return this.Skip == other.Skip
                && this.Limit == other.Limit
                && this.Name == other.Name
                && this.ID == other.ID
                && this.Roles.Same(other.Roles)
                && EqualityComparer<Guid?>.Default.Equals(this.AccountID, other.AccountID)
                && ExboID == other.ExboID
                && this.Sort == other.Sort;
        }
        /// <inheritdoc/>
        public override int GetHashCode() => HashCode.Combine(
            this.Skip,
            this.Limit,
            this.Name,
            this.ID,
            this.Roles.GetSequenceHashCode(),
            this.AccountID,
            this.ExboID,
            this.Sort);
        /// <inheritdoc/>
        public object Clone() => new UserAccountSearchFilter()
        {
            ID = this.ID,
            Limit = this.Limit,
            Skip = this.Skip,
            Name = this.Name,
            Sort = this.Sort,
            Roles = this.Roles
        };

        /// <summary>
        /// EqualityComparer handles nulls: two null filters are equal, a null and a non-null filter
        /// are not, and otherwise Equals(UserAccountSearchFilter) decides.
        /// </summary>
        public static bool operator ==(UserAccountSearchFilter left, UserAccountSearchFilter right) => EqualityComparer<UserAccountSearchFilter>.Default.Equals(left, right);
        public static bool operator !=(UserAccountSearchFilter left, UserAccountSearchFilter right) => !(left == right);
    }
}
