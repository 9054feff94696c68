using QuareRix.StalcraftClan.Security.RequestMatching;

namespace QuareRix.StalcraftClan.Security;

/// <summary>
/// Provider that allows inspecting and saving request matching settings for bot request subsystem.
/// </summary>
public interface IBotRequestDetectionRuleProvider
{
    /// <summary>
    /// Returns the current bot detection rules.
    /// </summary>
    Task<RequestMatchingSettingsInfo> GetBotDetectionRulesAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns the rules as saved.
    /// </summary>
    Task<RequestMatchingSettingsInfo> SaveBotDetectionRulesAsync(RequestMatchingSettingsInfo request, CancellationToken cancellationToken = default);
}
