using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace QuareRix.StalcraftClan.Clans
{
    /// <summary>
    /// Extensions for <see cref="IClanProvider"/>
    /// </summary>
    public static class ClanProviderExtensions
    {
        /// <summary>Gets clan data from API.<br />
        /// Shortcut for <see cref="IClanProvider.GetClanAsync(Guid, bool, CancellationToken)"/> with <c>useCache: false</c>
        /// </summary>
        /// <param name="provider">Provider to fetch clan from.</param>
        /// <param name="id">ID of the clan.</param>
        /// <param name="cancellationToken">Token that can be used to cancel the task.</param>
        /// <returns>Task that when awaited will result in clan data.<br />Result can be <c>null</c> if clan is not found.</returns>
        public static Task<ClanInfo> GetClanAsync(this IClanProvider provider, Guid id, CancellationToken cancellationToken = default)
            => provider.GetClanAsync(id, false, cancellationToken);

        /// <summary>Gets clan data from API.<br />
        /// Shortcut for <see cref="IClanProvider.GetClanAsync(StalcraftRegion, string, bool, CancellationToken)"/> with <c>useCache: false</c>
        /// </summary>
        /// <param name="provider">Provider to fetch clan from.</param>
        /// <param name="region">Region of the clan.</param>
        /// <param name="tag">Tag of the clan.</param>
        /// <param name="cancellationToken">Token that can be used to cancel the task.</param>
        /// <returns>Task that when awaited will result in clan data.<br />Result can be <c>null</c> if clan is not found.</returns>
        public static Task<ClanInfo> GetClanAsync(this IClanProvider provider, StalcraftRegion region, string tag, CancellationToken cancellationToken = default)
            => provider.GetClanAsync(region, tag, false, cancellationToken);
    }
}
