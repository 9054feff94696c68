using QuareRix.StalcraftClan.Caching.Services;

namespace QuareRix.StalcraftClan.Caching
{
    /// <summary> Disabled expiration for cached entities. </summary>
    /// <remarks> The entity will not expire automatically. </remarks>
    public sealed class DisabledExpiration : ICachedEntityExpiration
    {
        /// <summary> Empty expiration instance. </summary>
        public static readonly DisabledExpiration Instance = new DisabledExpiration();

        /// <summary>
        /// The constructor is private, so Instance is the only object. It holds no state, so one
        /// instance serves every entry.
        /// </summary>
        private DisabledExpiration() { }

        /// <inheritdoc/>
        public bool IsExpired<TKey, TValue>(CachedEntity<TKey, TValue> entity)
            => false;
    }
}
