/*
 * Fetches the latest emission for one region, or the latest emissions as a list.
 */
namespace QuareRix.StalcraftClan.Emissions;

public interface IEmissionInfoProvider
{
    Task<IEnumerable<EmissionInfo>> GetLastEmissionsAsync(CancellationToken cancellationToken = default);
    Task<EmissionInfo> GetLastEmissionAsync(StalcraftRegion region, CancellationToken cancellationToken = default);
}
