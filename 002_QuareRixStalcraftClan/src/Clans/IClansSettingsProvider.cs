/*
 * Reads and saves the clan views settings; saving returns a settings object of the same type.
 */
namespace QuareRix.StalcraftClan.Clans;

public interface IClansSettingsProvider
{
    Task<ClanViewsSettingsInfo> GetViewsSettingsAsync(CancellationToken cancellationToken = default);
    Task<ClanViewsSettingsInfo> SaveViewsSettingsAsync(ClanViewsSettingsInfo request, CancellationToken cancellationToken = default);
}
