namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// <inheritdoc cref="IClanUserPermissions"/>
    /// <br />
    /// Combines all properties into single interface
    /// </summary>
    public class ClanUserPermissionsOverview
    {
        /// <inheritdoc/>
        public bool AccessSettings { get; init; }
        /// <inheritdoc/>
        public bool Edit { get; init; }

        /// <summary>Full lack of permissions.</summary>
        public static ClanUserPermissionsOverview DenyAll { get; } = new();
        /// <summary>Permissions that are enough to do any actions with a clan.</summary>
        public static ClanUserPermissionsOverview AllowAll { get; } = new()
        {
            AccessSettings = true,
            Edit = true
        };
    }
}
