/*
 * Negative codes that cannot clash with real HTTP status codes.
 */
namespace QuareRix.StalcraftClan.Security;

public static class SpecialResponseCodes
{
    public const int UnhandledRequest = -1;
    public const int RequestBlocked = -3;
}
