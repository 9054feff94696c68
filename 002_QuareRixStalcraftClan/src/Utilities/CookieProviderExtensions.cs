namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Helpers for <see cref="ICookieProvider" />.
/// </summary>
public static class CookieProviderExtensions
{
	/// <summary>
	/// Checks if a cookie by given name has a value.
	/// </summary>
	/// <param name="provider">Cookie provider.</param>
	/// <param name="key">Name of the cookie.</param>
	/// <param name="cancellationToken">Cancellation token for the call.</param>
	/// <returns>True if cookie has a value, false otherwise.</returns>
	public static async Task<bool> HasValueAsync(this ICookieProvider provider, string key, CancellationToken cancellationToken = default)
	{
		// An empty cookie value counts the same as a missing one.
		string cookieValue = await provider.GetValueAsync(key, cancellationToken).ConfigureAwait(false);
		return !string.IsNullOrEmpty(cookieValue);
	}

	/// <summary>
	/// Sets a value to a cookie with a given name.
	/// </summary>
	/// <typeparam name="T">Type of the value. Will be converted to string if not already of type string.</typeparam>
	/// <param name="provider">Cookie provider.</param>
	/// <param name="key">Name of the cookie.</param>
	/// <param name="value">Value to set to the cookie.</param>
	/// <param name="cancellationToken">Cancellation token for the call.</param>
	/// <returns><see cref="ValueTask" /> for the call.</returns>
	public static ValueTask SetValueAsync<T>(this ICookieProvider provider, string key, T value, CancellationToken cancellationToken = default)
	{
		// Without an explicit expiration the cookie lasts one year from now, in UTC.
		DateTime expiration = DateTime.UtcNow.AddYears(1);
		return provider.SetValueAsync<T>(key, value, expiration, cancellationToken);
	}

	/// <summary>
	/// Sets a value to a cookie with a given name.
	/// </summary>
	/// <typeparam name="T">Type of the value. Will be converted to string if not already of type string.</typeparam>
	/// <param name="provider">Cookie provider.</param>
	/// <param name="key">Name of the cookie.</param>
	/// <param name="value">Value to set to the cookie.</param>
	/// <param name="expiration">Expiration for the cookie.</param>
	/// <param name="cancellationToken">Cancellation token for the call.</param>
	/// <returns><see cref="ValueTask" /> for the call.</returns>
	public static ValueTask SetValueAsync<T>(this ICookieProvider provider, string key, T value, TimeSpan expiration, CancellationToken cancellationToken = default)
	{
		// The TimeSpan counts from the current UTC time, so TimeSpan.FromDays(30) expires thirty
		// days from now.
		DateTime expirationTimestamp = DateTime.UtcNow.Add(expiration);
		return provider.SetValueAsync<T>(key, value, expirationTimestamp, cancellationToken);
	}
}
