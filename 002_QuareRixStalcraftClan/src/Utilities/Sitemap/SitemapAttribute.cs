namespace QuareRix.StalcraftClan.Utilities.Sitemap;

/// <summary>
/// Specifies that a route should be added to sitemap.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class SitemapAttribute : Attribute
{
	/// <summary>
	/// AllowMultiple lets one class list several sitemap routes, and Inherited passes them on to
	/// subclasses.
	/// </summary>
	private float _priority;

	/// <summary>
	/// Location of the route.
	/// </summary>
	public string Location { get; }

	/// <summary>
	/// Last modified date of the website, in W3C Datetime format.
	/// </summary>
	/// <example>2005-01-01</example>
	/// <remarks><see href="https://www.w3.org/TR/NOTE-datetime"/></remarks>
	public string LastModified { get; init; } = null;

	/// <summary>
	/// Change frequency of the page, or null if should not be specified.
	/// </summary>
	public SitemapChangeFrequency? ChangeFrequency { get; init; } = null;

	/// <summary>
	/// Priority of the page in relation to others.
	/// </summary>
	public float Priority
	{
		get => this._priority;
		init
		{
			// Both 0.0 and 1.0 are accepted. Anything outside throws when the attribute instance
			// is created.
			if (value < 0 || value > 1)
				throw new ArgumentException("Sitemap priority must be between 0.0 and 1.0");
			this._priority = value;
		}
	}

	/// <summary>
	/// Creates a new instance of <see cref="SitemapAttribute"/>.
	/// </summary>
	/// <param name="location">Location of the route.</param>
	/// <param name="changeFrequency">Change frequency of the page.</param>
	public SitemapAttribute(string location, SitemapChangeFrequency changeFrequency) : this(location)
	{
		// Runs after the location constructor and overrides the null change frequency it set.
		this.ChangeFrequency = changeFrequency;
	}

	/// <summary>
	/// Creates a new instance of <see cref="SitemapAttribute"/>.
	/// </summary>
	/// <param name="changeFrequency">Change frequency of the page.</param>
	public SitemapAttribute(SitemapChangeFrequency changeFrequency)
		: this(null, changeFrequency) { }

	/// <summary>
	/// Creates a new instance of <see cref="SitemapAttribute"/>.
	/// </summary>
	/// <param name="location">Location of the route.</param>
	public SitemapAttribute(string location)
	{
		this.Location = location;
		// Priority defaults to 0.5 unless set through the initializer.
		this.Priority = 0.5f;
		this.LastModified = null;
		this.ChangeFrequency = null;
	}

	/// <summary>
	/// Creates a new instance of <see cref="SitemapAttribute"/>.
	/// </summary>
	public SitemapAttribute()
		: this(null) { }
}
