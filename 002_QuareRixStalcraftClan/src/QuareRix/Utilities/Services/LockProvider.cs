namespace QuareRix.Utilities.Services;

/// <summary>Lock for one caller type; registered as a singleton so each <typeparamref name="T"/> gets its own lock.</summary>
/// <typeparam name="T">Type that uses the lock.</typeparam>
public class LockProvider<T> : ILockProvider<T>, IDisposable
{
	private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

	/// <inheritdoc/>
	public Task WaitAsync(CancellationToken cancellationToken = default)
		=> this._lock.WaitAsync(cancellationToken);

	/// <inheritdoc/>
	public void Release()
		=> this._lock.Release();

	/// <inheritdoc/>
	public void Dispose()
		=> this._lock.Dispose();
}
