using Newtonsoft.Json;

namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Container for a paginated set of results.
/// </summary>
/// <typeparam name="T">Type of list items.</typeparam>
public sealed class PaginatedResults<T>
{
	/// <summary>
	/// One shared empty instance per T, created on the first call to Empty.
	/// </summary>
	private static PaginatedResults<T> _empty = null; 

	/// <summary>
	/// Number of items on the current page.
	/// </summary>
	[JsonIgnore]
	public int Count => this.Items?.Count() ?? 0;
	/// <summary>
	/// Total number of items available.
	/// </summary>
	[JsonProperty("totalCount")]
	public long TotalCount { get; }
	/// <summary>
	/// Items on the current page.
	/// </summary>
	[JsonProperty("items")]
	public IEnumerable<T> Items { get; }

	/// <summary>
	/// Creates a new instance of <see cref="PaginatedResults{T}"/>.
	/// </summary>
	/// <param name="items">Items on the current page.</param>
	/// <param name="totalCount">Total number of items available.</param>
	[JsonConstructor]
	public PaginatedResults(IEnumerable<T> items, long totalCount)
	{
		// Items are copied into a new list, so later changes to the source are not seen, and null
		// becomes an empty page. TotalCount is set separately and may exceed Count.
		this.Items = new List<T>(items ?? Enumerable.Empty<T>());
		this.TotalCount = totalCount;
	}


	/// <summary>
	/// Retrieves an empty instance of <see cref="PaginatedResults{T}"/> with no items.
	/// </summary>
	/// <returns>Instance of pagionated results with no items.</returns>
	public static PaginatedResults<T> Empty()
	{
		if (_empty is null)
			_empty = new PaginatedResults<T>(Enumerable.Empty<T>(), 0);
		return _empty;
	}

	/// <summary>
	/// Casts the results to another type.
	/// </summary>
	/// <typeparam name="TResult">Target type.</typeparam>
	/// <returns>Cast paginated results.</returns>
	public PaginatedResults<TResult> Cast<TResult>()
		=> new PaginatedResults<TResult>(this.Items.Cast<TResult>(), this.TotalCount);
}
