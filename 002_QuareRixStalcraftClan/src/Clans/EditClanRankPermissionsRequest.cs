/*
 * A mutable request carrying two rank settings, ClanAdmin and EditClanInformation, plus a
 * ResourceVersion left out of Json output while it keeps its default. The parameterless
 * constructor copies the ranks from ClanRankPermissionsInfo.Default, and the other constructor
 * copies them from any permissions object. Equality is defined against the IClanRankPermissions
 * interface, so a request can equal another implementation that has the same two ranks, and
 * ResourceVersion never takes part.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareRix.StalcraftClan.Clans
{
    #pragma warning disable CS0419 // Ambiguous reference in cref attribute

    /// <summary>
    /// <inheritdoc cref="IClanRankPermissions"/>
    /// <br />
    /// Mutable, used as a request model
    /// </summary>
    public sealed class EditClanRankPermissionsRequest : IClanRankPermissions, IEquatable<EditClanRankPermissionsRequest>, IEquatable<IClanRankPermissions>
    {
        /// <inheritdoc/>
        [JsonProperty("clanAdmin")]
        public StalcraftClanRank ClanAdmin { get; set; }
        /// <inheritdoc/>
        [JsonProperty("editClanInformation")]
        public StalcraftClanRank EditClanInformation { get; set; }
        /// <summary>DB Version of the record</summary>
        [JsonProperty("resourceVersion", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Guid ResourceVersion { get; init; }

        /// <summary>Creates a <see cref="EditClanRankPermissionsRequest"/> with default permission values</summary>
        public EditClanRankPermissionsRequest() : this(ClanRankPermissionsInfo.Default) { }
        /// <summary>Creates a <see cref="EditClanRankPermissionsRequest"/> and copies permission values from another object</summary>
        /// <param name="copyFrom">Object to copy permission values from.</param>
        public EditClanRankPermissionsRequest(IClanRankPermissions copyFrom)
        {
            // copyFrom must not be null; only the two ranks are copied, so ResourceVersion stays
            // at its default until set through init.
            this.ClanAdmin = copyFrom.ClanAdmin;
            this.EditClanInformation = copyFrom.EditClanInformation;
        }

        #region Equality
        /// <summary>
        /// Casting to the interface lets any IClanRankPermissions be compared by its ranks;
        /// non-implementing objects become null and compare false.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as IClanRankPermissions);
        /// <inheritdoc/>
        public bool Equals(EditClanRankPermissionsRequest other) => Equals((IClanRankPermissions)other);
        /// <inheritdoc/>
        public bool Equals(IClanRankPermissions other)
        {
            // other is an interface here, so this is a plain reference null check rather than the
            // class operator.
            return other != null
                && this.ClanAdmin == other.ClanAdmin
                && this.EditClanInformation == other.EditClanInformation;
        }

        public override int GetHashCode()
        {
            // Uses exactly the two ranks Equals compares, keeping equal instances' hashes equal.
            return HashCode.Combine(ClanAdmin, EditClanInformation);
        }
        #endregion

        #region Operators
        /// <summary>
        /// Null on either side is handled by the default comparer before the rank comparison runs.
        /// </summary>
        public static bool operator ==(EditClanRankPermissionsRequest left, EditClanRankPermissionsRequest right) => EqualityComparer<EditClanRankPermissionsRequest>.Default.Equals(left, right);
        public static bool operator !=(EditClanRankPermissionsRequest left, EditClanRankPermissionsRequest right) => !(left == right);
        #endregion
    }
}
