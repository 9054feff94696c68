/*
 * Cookie consent preferences plus a way to ask for the consent popup.
 */
namespace QuareRix.StalcraftClan.Utilities.ClientPreferences;

public interface ICookieConsentProvider : IClientPreferencesProvider<CookieConsentPreferences>
{
    void RequestPopup();
    event EventHandler<CookieConsentPreferences> PopupRequested;
}
