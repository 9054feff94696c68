namespace QuareRix.Utilities;

/// <summary>Asynchronous lock that one caller holds at a time.</summary>
public interface ILockProvider
{
	/// <summary>Waits until the lock is free and takes it.</summary>
	/// <param name="cancellationToken">Token to stop waiting.</param>
	Task WaitAsync(CancellationToken cancellationToken = default);
	/// <summary>Releases the lock taken with <see cref="WaitAsync(CancellationToken)"/>.</summary>
	void Release();
}

/// <summary>Lock shared by every instance of <typeparamref name="T"/>.</summary>
/// <typeparam name="T">Type that uses the lock.</typeparam>
public interface ILockProvider<T> : ILockProvider { }
