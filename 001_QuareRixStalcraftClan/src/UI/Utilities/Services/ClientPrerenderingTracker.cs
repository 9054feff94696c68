/*
 * Keeps keyed objects in a dictionary on the client that is created on first Track. Track adds an
 * item only if its key is new and reports whether it did; TryGet returns false for a null key or
 * an empty tracker; Clear drops everything.
 */
using QuareRix.StalcraftClan.Utilities;

namespace QuareRix.StalcraftClan.UI.Utilities.Services
{
    public sealed class ClientPrerenderingTracker : IPrerenderingTracker
    {
        private Dictionary<string, object> _items;

        public bool Track<T>(string key, T item)
        {
            _items ??= new();
            return _items.TryAdd(key, item);
        }

        public bool TryGet<T>(string key, out T item)
        {
            if (key != null && _items != null && _items.TryGetValue(key, out object storedItem))
            {
                // A stored item of another type makes this cast throw InvalidCastException.
                item = (T)storedItem;
                return true;
            }
            item = default;
            return false;
        }

        public void Clear()
        {
            _items = null;
        }
    }
}
