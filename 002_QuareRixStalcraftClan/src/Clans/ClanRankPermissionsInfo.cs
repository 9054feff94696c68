using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>Lists clan rank permissions.</summary>
    public sealed class ClanRankPermissionsInfo : IClanRankPermissions
    {
        /// <summary>
        /// Each read returns a new instance, so changing the mutable ClanAdmin on it never affects
        /// other callers.
        /// </summary>
        public static ClanRankPermissionsInfo Default => new ClanRankPermissionsInfo();

        /// <summary>Required rank for editing clan settings/profile.</summary>
        [JsonProperty("editClanSettings")]
        public StalcraftClanRank ClanAdmin { get; set; } = StalcraftClanRank.Leader;
        /// <summary>Required rank for editing clan information.</summary>
        [JsonProperty("editClanInformation")]
        public StalcraftClanRank EditClanInformation { get; init; } = StalcraftClanRank.Leader;

        [JsonConstructor]
        private ClanRankPermissionsInfo()
        { }

        /// <summary>Create new clan rank permissions info instance based on existing permissions.</summary>
        /// <param name="permissions">The permissions to base the new instance on. Can be <c>null</c>.</param>
        /// <returns>New <see cref="ClanRankPermissionsInfo"/> instance.</returns>
        public static ClanRankPermissionsInfo FromPermissions(IClanRankPermissions? permissions)
        {
            // Null input gives defaults that require the Leader rank for both permissions.
            if (permissions == null)
                return Default;
            // Copies the values so that later changes to the result do not touch the source.
            return new ClanRankPermissionsInfo()
            {
                ClanAdmin = permissions.ClanAdmin,
                EditClanInformation = permissions.EditClanInformation
            };
        }
    }
}
