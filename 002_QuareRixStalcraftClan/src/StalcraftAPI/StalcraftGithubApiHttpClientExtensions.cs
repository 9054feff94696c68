using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.Items;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	/// <summary>Extension methods for <see cref="IStalcraftGithubApiHttpClient"/>.</summary>
	public static class StalcraftGithubApiHttpClientExtensions
	{
		/// <summary>Gets item information from API.</summary>
		/// <param name="client">Client to use.</param>
		/// <param name="region">Region to retrieve data from.</param>
		/// <param name="item">Listing of the item.</param>
		/// <param name="cancellationToken">Token used for cancelling the task.</param>
		/// <returns>Task that represents this operation, containing item instance.</returns>
		public static Task<StalcraftApiItem> GetItemDataAsync(this IStalcraftGithubApiHttpClient client, StalcraftRegion region, StalcraftApiItemListing item,
			CancellationToken cancellationToken = default)
		=> client.GetItemDataAsync(region, item.DataPath, cancellationToken);
	}
}
