/*
 * The standard OAuth error value returned when access is denied.
 */
namespace QuareRix.StalcraftClan.Utilities.Discord;

public static class DiscordOAuthErrorCode
{
    public const string AccessDenied = "access_denied";
}
