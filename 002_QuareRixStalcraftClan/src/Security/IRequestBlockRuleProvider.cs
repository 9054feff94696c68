using QuareRix.StalcraftClan.Security.RequestMatching;

namespace QuareRix.StalcraftClan.Security;

/// <summary>
/// Provider that allows inspecting and saving request matching settings for request blocking subsystem.
/// </summary>
public interface IRequestBlockRuleProvider
{
    /// <summary>
    /// Returns the current blocking rules.
    /// </summary>
    Task<RequestMatchingSettingsInfo> GetBlockingRulesAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns the rules as saved.
    /// </summary>
    Task<RequestMatchingSettingsInfo> SaveBlockingRulesAsync(RequestMatchingSettingsInfo request, CancellationToken cancellationToken = default);
}
