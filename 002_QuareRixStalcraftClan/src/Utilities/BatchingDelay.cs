using Microsoft.Extensions.Logging;

namespace QuareRix.StalcraftClan.Utilities;

/// <summary>
/// Represents a batching delay that can be started and waited for. Any new start calls during a delay will be ignored.
/// </summary>
public sealed class BatchingDelay : IDisposable
{
	/// <summary>
	/// Only Start takes this lock, so two callers cannot both start a delay.
	/// </summary>
	private readonly object _lock = new object();

	private TaskCompletionSource<object> _delayTcs = null;
	private readonly ILogger _log = null;
	private Func<Task> _onComplete;

	/// <summary>
	/// Indicates if batching delay is currently running.
	/// </summary>
	public bool IsStarted =>
		_delayTcs != null && !_delayTcs.Task.IsCompleted;

	/// <summary>
	/// Duration of the delay.
	/// </summary>
	public TimeSpan Delay { get; }

    /// <summary>
    /// Create new instance of <see cref="BatchingDelay"/>.
    /// </summary>
    /// <param name="delay">Duration of the delay.</param>
    /// <param name="onComplete">Function to run when batch delay completes.</param>
	public BatchingDelay(TimeSpan delay, Func<Task> onComplete = null)
	{
		this.Delay = delay;
		_onComplete = onComplete;
	}

	/// <summary>
	/// Create new instance of <see cref="BatchingDelay"/>.
	/// </summary>
	/// <param name="delay">Duration of the delay.</param>
	/// <param name="onComplete">Function to run when batch delay completes.</param>
	/// <param name="log">Logger to log additional messages in.</param>
	public BatchingDelay(TimeSpan delay, ILogger log, Func<Task> onComplete = null) : this(delay, onComplete)
	{
		_log = log;
	}

	/// <summary>
	/// Start the delay. If it's already in progress, this method call will have no effect.
	/// </summary>
	public void Start()
	{
		// WaitInternalAsync runs synchronously up to its first await. That sets _delayTcs before
		// the lock is released, so a second Start sees IsStarted.
		lock (_lock)
			if (!IsStarted)
				_ = WaitInternalAsync();
	}

	/// <summary>
	/// Terminates the delay.
	/// </summary>
	public void Complete()
	{
		_delayTcs?.TrySetResult(default);
	}

	/// <summary>
	/// Cancels the delay.
	/// </summary>
	public void Cancel()
	{
		_delayTcs?.SetCanceled();
	}

	/// <summary>
	/// Waits for the delay to end.
	/// </summary>
	public Task WaitAsync() => this._delayTcs?.Task ?? Task.CompletedTask;

	private async Task WaitInternalAsync()
	{
		using CancellationTokenSource cts = new CancellationTokenSource();
		Task delayTask = Task.Delay(this.Delay, cts.Token);
		_delayTcs = new TaskCompletionSource<object>();
		try
		{
			// The first to finish wins: the timer, or a manual Complete or Cancel. Awaiting the
			// winner surfaces a cancellation as OperationCanceledException.
			await (await Task.WhenAny(_delayTcs.Task, delayTask).ConfigureAwait(false)).ConfigureAwait(false);
			// Completes the source even when the timer won, which releases WaitAsync callers.
			Complete();
			// The callback is started but not awaited, and its result is not observed here.
			if (_onComplete != null)
				_ = _onComplete();
		}
		catch (OperationCanceledException)
		{
			_delayTcs.TrySetCanceled();
		}
		catch (Exception ex) when (ExceptionLogging.LogError(ex, _log, "Exception occurred when waiting batch delay")) { }
		finally
		{
			cts.Cancel();
			// Clearing the source makes IsStarted false and makes WaitAsync return a completed
			// task until the next Start.
			_delayTcs = null;
		}
	}

	/// <inheritdoc/>
	public void Dispose()
	{
		Cancel();
	}
}
