using QuareRix.StalcraftClan.StalcraftAPI;
using QuareRix.StalcraftClan.Utilities;
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace QuareRix.StalcraftClan.Clans;

/// <summary>
/// Imports clans from the Stalcraft API into local storage.
/// </summary>
public interface IClansImporter
{
    /// <summary>
    /// Returns the most recent import result, for status displays.
    /// </summary>
    Task<ClanImportResultInfo> GetLastImportAsync(CancellationToken cancellationToken = default);

    /// <summary>Performs import of clans from Stalcraft API in all predefined regions.</summary>
    /// <returns>Result of a successful import.</returns>
    /// <exception cref="StalcraftApiUnavailableException">Stalcraft API is unavailable.</exception>
    /// <exception cref="AlreadyExistsException">Import has already occured in provided timespan.</exception>
    Task<ClanImportResultInfo> PerformImportAsync(CancellationToken cancellationToken = default);
}
