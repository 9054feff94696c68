/*
 * Names of custom HTTP headers for the exception type and the preferred region.
 */
namespace QuareRix.StalcraftClan.Utilities;

public static class CustomHeaders
{
    public const string ExceptionType = "Exception-Type";
    public const string PreferredRegion = "ScC-Preferred-Region";
}
