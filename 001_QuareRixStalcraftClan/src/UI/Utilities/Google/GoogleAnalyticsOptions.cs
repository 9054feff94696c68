/*
 * Holds the analytics measurement ID and an Enabled flag, true by default.
 */
namespace QuareRix.StalcraftClan.UI.Utilities.Google
{
	public sealed class GoogleAnalyticsOptions
	{
		public string MeasurementID { get; set; }
		public bool Enabled { get; set; } = true;
	}
}
