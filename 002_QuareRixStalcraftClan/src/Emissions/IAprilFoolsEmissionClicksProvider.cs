/*
 * Records an emission click made from a given IP address.
 */
using System.Net;

namespace QuareRix.StalcraftClan.Emissions;

public interface IAprilFoolsEmissionClicksProvider
{
    Task AddEmissionClickAsync(IPAddress address, CancellationToken cancellationToken = default);
}
