namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Query string parameter.
/// </summary>
public sealed class QueryStringParam
{
	/// <summary>
	/// Key of the param.
	/// </summary>
	public string Key { get; }
	/// <summary>
	/// Value of the param.
	/// </summary>
	public object Value { get; }

	/// <summary>
	/// Create a new instance of <see cref="QueryStringParam"/>.
	/// </summary>
	/// <param name="key">Key of the param.</param>
	/// <param name="value">Value of the param.</param>
	/// <exception cref="ArgumentException">The key is empty.</exception>
	public QueryStringParam(string key, object value)
	{
		if (string.IsNullOrWhiteSpace(key))
			throw new ArgumentException("Query string key cannot be empty");

		// The key is stored in camel case and the value as given. ToString URL-encodes the value,
		// and a null value gives "key=".
		this.Key = key.ToCamelCase();
		this.Value = value;
	}

	/// <summary>
	/// Format string: Key=Value
	/// </summary>
	public override string ToString()
		=> $"{Key}={Uri.EscapeDataString(Value?.ToString() ?? string.Empty)}";

	/// <summary>
	/// Implicit conversion to string via <see cref="ToString"/>.
	/// </summary>
	/// <param name="queryStringParam">Query string param.</param>
	public static implicit operator string(QueryStringParam queryStringParam)
		=> queryStringParam?.ToString();
}
