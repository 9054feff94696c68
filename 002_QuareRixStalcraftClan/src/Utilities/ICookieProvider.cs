/*
 * Stores, reads and removes cookies by key; values of any type are written, reads return a string
 * or null, and expiration is optional.
 */
namespace QuareRix.StalcraftClan.Utilities;

public interface ICookieProvider
{
    ValueTask SetValueAsync<T>(string key, T value, DateTime? expiration, CancellationToken cancellationToken = default);
    ValueTask<string?> GetValueAsync(string key, CancellationToken cancellationToken = default);
    ValueTask RemoveAsync(string key, CancellationToken cancellationToken = default);
}
