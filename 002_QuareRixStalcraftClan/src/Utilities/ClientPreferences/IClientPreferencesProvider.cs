/*
 * Loads and saves one client preferences type, which must have a parameterless constructor, and
 * raises an event carrying the preferences when they change.
 */
namespace QuareRix.StalcraftClan.Utilities.ClientPreferences;

public interface IClientPreferencesProvider<TPrefs> where TPrefs : IClientPreferences, new()
{
    ValueTask<TPrefs> GetPreferencesAsync(CancellationToken cancellationToken = default);
    ValueTask SavePreferencesAsync(TPrefs prefs, CancellationToken cancellationToken = default);
    event EventHandler<TPrefs> PreferencesChanged;
}
