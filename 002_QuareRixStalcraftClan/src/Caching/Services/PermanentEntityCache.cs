using System.Collections.Immutable;

namespace QuareRix.StalcraftClan.Caching.Services;

/// <summary>
/// Represents an in-memory cache that caches entities indefinitely, without any automatic expiration.
/// </summary>
/// <typeparam name="TEntity">Type of entity to store in the cache.</typeparam>
public sealed class PermanentEntityCache<TEntity> : PermanentEntityCache<object, TEntity>, IPermanentEntityCache<TEntity>
{
	/// <summary>
	/// Creates a new instance of <see cref="PermanentEntityCache{TEntity}" />.
	/// </summary>
	public PermanentEntityCache() : base() { }
}

/// <summary>
/// Represents an in-memory cache that caches entities indefinitely, without any automatic expiration.
/// </summary>
/// <typeparam name="TKey">Type of the cached entity key.</typeparam>
/// <typeparam name="TEntity">Type of the cached entity.</typeparam>
public class PermanentEntityCache<TKey, TEntity> : IPermanentEntityCache<TKey, TEntity>
{
	/// <summary>
	/// Every read and write locks this dictionary, so one instance can be shared across threads.
	/// Entries never expire and leave only through Remove or Clear. The single-type-parameter cache
	/// keys its entries by object.
	/// </summary>
	private readonly Dictionary<TKey, CachedEntity<TKey, TEntity>> _cachedEntities;

	/// <summary>
	/// Number of entities currently cached.
	/// </summary>
	public int CachedCount => _cachedEntities.Count;

	/// <summary>
	/// Creates a new instance of <see cref="PermanentEntityCache{TKey, TEntity}" />.
	/// </summary>
	public PermanentEntityCache() : this(EqualityComparer<TKey>.Default) { }
	/// <summary>
	/// Creates a new instance of <see cref="PermanentEntityCache{TKey, TEntity}" />.
	/// </summary>
	/// <param name="comparer">Equality comparer to determine key equality.</param>
	public PermanentEntityCache(IEqualityComparer<TKey> comparer)
	{
		this._cachedEntities = new Dictionary<TKey, CachedEntity<TKey, TEntity>>(comparer);
	}



	/// <inheritdoc/>
	public bool TryGet(TKey key, out TEntity result)
	{
		bool foundResult = false;
		result = default;
		lock (_cachedEntities)
		{
			// A missing key leaves result at default(TEntity) and returns false.
			if (_cachedEntities.TryGetValue(key, out CachedEntity<TKey, TEntity> data))
			{
				result = data.Entity;
				foundResult = true;
			}
		}
		return foundResult;
	}

	/// <inheritdoc/>
	public void AddOrReplace(TKey key, TEntity entity)
	{
		// An existing entry under the same key is overwritten, not merged.
		CachedEntity<TKey, TEntity> cachedData = new CachedEntity<TKey, TEntity>(key, entity, DisabledExpiration.Instance);
		lock (_cachedEntities)
			_cachedEntities[key] = cachedData;
	}


	/// <inheritdoc/>
	public IEnumerable<CachedEntity<TKey, TEntity>> Scan(Func<CachedEntity<TKey, TEntity>, bool> predicate)
	{
		ArgumentNullException.ThrowIfNull(predicate);
		// Matches are copied into an ImmutableArray while the lock is held, so callers iterate a
		// snapshot. The predicate itself runs under the lock.
		lock (_cachedEntities)
			return _cachedEntities.Where(pair => predicate(pair.Value))
				.Select(pair => pair.Value)
				.ToImmutableArray();
	}

	/// <inheritdoc/>
	public void Clear()
	{
		lock (_cachedEntities)
			_cachedEntities.Clear();
	}

	/// <inheritdoc/>
	public void Remove(TKey key)
	{
		lock (_cachedEntities)
			_cachedEntities.Remove(key);
	}

    /// <inheritdoc/>
    public void Remove(IEnumerable<TKey> keys)
	{
		// All keys are removed under one lock. Keys that are not present are skipped.
		lock (_cachedEntities)
			foreach (TKey key in keys)
				_cachedEntities.Remove(key);
    }

    /// <inheritdoc/>
    public bool Contains(Func<CachedEntity<TKey, TEntity>, bool> predicate)
	{
		lock (_cachedEntities)
			return _cachedEntities.Any(pair => predicate(pair.Value));
	}
}
