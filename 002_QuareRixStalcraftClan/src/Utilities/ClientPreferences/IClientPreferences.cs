/*
 * Each preferences type states, as static members, its storage key and cookie consent type.
 */
namespace QuareRix.StalcraftClan.Utilities.ClientPreferences;

public interface IClientPreferences
{
    static abstract string StorageKey { get; }
    static abstract CookieConsentPreferences.ConsentType? CookieConsentType { get; }
}
