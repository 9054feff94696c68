/*
 * Relative path of the emission-updates hub, shared as a single constant.
 */
namespace QuareRix.StalcraftClan.Utilities
{
    public static class HubEndpoints
    {
        public static string EmissionUpdates => "/emissions/updates-hub";
    }
}
