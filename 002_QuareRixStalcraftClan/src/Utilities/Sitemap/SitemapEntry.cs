using System.Globalization;
using System.Text;

namespace QuareRix.StalcraftClan.Utilities.Sitemap;

/// <summary>
/// Represents an entry in a sitemap.
/// </summary>
/// <seealso href="https://en.wikipedia.org/wiki/Sitemaps"/>
/// <seealso href="https://sitemaps.org/protocol.html"/>
public sealed class SitemapEntry
{
	/// <summary>
	/// Default priority for sitemap entries.
	/// </summary>
	public const float DefaultPriority = 0.5f;

	private float _priority;

	/// <summary>
	/// Absolute path to the site.
	/// </summary>
	public string Location { get; }
	/// <summary>
	/// Last modified date of the website.
	/// </summary>
	public DateTimeOffset? LastModified { get; set; } = null;
	/// <summary>
	/// Change frequency of the page, or null if should not be specified.
	/// </summary>
	public SitemapChangeFrequency? ChangeFrequency { get; set; } = null;
	/// <summary>
	/// Priority of the page in relation to others.
	/// </summary>
	public float Priority
	{
		get => _priority;
		set
		{
			// Both 0.0 and 1.0 are accepted.
			if (value < 0 || value > 1)
				throw new ArgumentOutOfRangeException("Sitemap priority must be between 0.0 and 1.0");
			_priority = value;
		}
	}

	/// <summary>
	/// Creates a new sitemap entry.
	/// </summary>
	/// <param name="location">Absolute path to the site.</param>
	/// <param name="lastModified">Last modified date of the website.</param>
	/// <param name="changeFrequency">Change frequency of the page, or null if should not be specified.</param>
	/// <param name="priority">Priority of the page in relation to others.</param>
	public SitemapEntry(string location, DateTimeOffset? lastModified = null, SitemapChangeFrequency? changeFrequency = null, float priority = DefaultPriority)
	{
		// A whitespace-only location is rejected the same way as null, with ArgumentNullException.
		if (string.IsNullOrWhiteSpace(location))
			throw new ArgumentNullException(nameof(location));

		// Leading slashes are stripped, so "/clans" is stored as "clans".
		Location = location?.TrimStart('/');
		LastModified = lastModified;
		ChangeFrequency = changeFrequency;
		Priority = priority;
	}

	/// <inheritdoc />
	public override string ToString()
	{
		StringBuilder result = new StringBuilder("<url>");
		// Only &, < and > are escaped in the location.
		result.AppendFormat("<loc>{0}</loc>", Location.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
		if (LastModified.HasValue)
			result.AppendFormat("<lastmod>{0}</lastmod>", LastModified?.ToString("yyyy-MM-ddTHH:mm:sszzz"));
		if (ChangeFrequency.HasValue)
			result.AppendFormat("<changefreq>{0}</changefreq>", ChangeFrequency?.ToStringFast().ToLowerInvariant());
		// The invariant culture keeps a decimal point whatever the server locale. One decimal
		// place is kept, so 0.64 becomes "0.6".
		result.AppendFormat("<priority>{0}</priority>", Priority.ToString("0.0", CultureInfo.InvariantCulture));
		result.Append("</url>");
		return result.ToString();
	}
}
