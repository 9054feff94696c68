/*
 * A keyed store of items that can be tracked, fetched and cleared.
 */
namespace QuareRix.StalcraftClan.Utilities;

public interface IPrerenderingTracker
{
    bool TryGet<T>(string key, out T item);
    bool Track<T>(string key, T item);
    void Clear();
}
