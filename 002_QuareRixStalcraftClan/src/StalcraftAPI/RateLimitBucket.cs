using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using QuareRix.StalcraftClan.StalcraftAPI.Serialization;

namespace QuareRix.StalcraftClan.StalcraftAPI
{
	// not reusing existing rate limiting libraries, such as limiter
	// as this library doesn't support reusable buckets and different timeout windows per access token + also doesn't adjust to API returning variable amount tokens
	/// <summary>Represents a rate limit bucket.</summary>
	public sealed class RateLimitBucket : IDisposable
	{
		/// <summary>Access token info for this bucket.</summary>
		public int AccessTokenCode { get; }
		/// <summary>Maximum available tokens.</summary>
		public int TokensLimit { get; }
		/// <summary>Amount of time that needs to pass before a token is returned.</summary>
		public TimeSpan ReleasePeriod { get; }
		/// <summary>Current amount of tokens available.</summary>
		/// <remarks><see cref="TokensLimit"/> contains the amount of maximum available tokens before requests are locked.</remarks>
		public int AvailableTokens { get; private set; }

		/// <summary>
		/// Cancelled on dispose so pending token releases stop instead of touching a disposed
		/// semaphore.
		/// </summary>
		private readonly CancellationTokenSource _cts;
		private SemaphoreSlim _semaphore;
		private readonly object _tokensLock = new object();

		/// <summary>Creates new instance of the rate limit bucket.</summary>
		/// <param name="accessTokenCode">Access token code for this bucket.</param>
		/// <param name="tokensLimit">Maximum amount of tokens.</param>
		/// <param name="releasePeriod">Time until a token is returned.</param>
		public RateLimitBucket(int accessTokenCode, int tokensLimit, TimeSpan releasePeriod)
		{
			this.AccessTokenCode = accessTokenCode;
			this.TokensLimit = tokensLimit;
			this.ReleasePeriod = releasePeriod;
			this.AvailableTokens = this.TokensLimit;
			// Starts full: a new bucket allows TokensLimit requests at once, and the semaphore can
			// never count above that limit.
			this._semaphore = new SemaphoreSlim(this.AvailableTokens, this.TokensLimit);
			this._cts = new CancellationTokenSource();
		}

		/// <summary>Waits for passed amount of tokens to be available.</summary>
		/// <param name="count">Amount of tokens to wait.</param>
		/// <param name="cancellationToken">Token used for cancelling the wait.</param>
		/// <returns>Task that represents the wait operation.</returns>
		/// <exception cref="OperationCanceledException"/>
		/// <exception cref="InvalidOperationException">Specified available tokens count is less than requested count.</exception>
		public async Task WaitAsync(int count, CancellationToken cancellationToken = default)
		{
			// Compares against the count at this moment only; concurrent callers can still reduce
			// it before the waits finish.
			if (count > this.AvailableTokens)
				throw new InvalidOperationException($"Available tokens count is less than requested count of {count}.");

			// Takes one semaphore slot per token; the tokens are acquired separately, so a
			// cancelled wait may leave some of them already taken.
			Task[] tasks = new Task[count];
			for (int i = 0; i < count; i++)
				tasks[i] = this._semaphore.WaitAsync(cancellationToken);
			try { await Task.WhenAll(tasks).ConfigureAwait(false); }
			catch
			{
				int acquired = 0;
				foreach (Task t in tasks)
					if (t.Status == TaskStatus.RanToCompletion)
						acquired++;
				if (acquired > 0)
					this._semaphore.Release(acquired);
				throw;
			}
			// The counter is decremented only after all slots were obtained, so it lags the
			// semaphore while a wait is in progress.
			lock (this._tokensLock)
				this.AvailableTokens -= count;
			// Each acquisition schedules its own return after ReleasePeriod, making this a sliding
			// window: with a limit of 10 and a 1 second period, at most 10 tokens are taken within
			// any second.
			this.ReleaseAsync(count);    // no need to await, intentionally dispatching the task
		}

		/// <summary>Waits until the bucket has a free token.</summary>
		/// <param name="cancellationToken">Token used for cancelling the wait.</param>
		/// <returns>Task that represents the wait operation.</returns>
		/// <exception cref="OperationCanceledException"/>
		public async Task WaitAsync(CancellationToken cancellationToken = default)
		{
			await this._semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
			lock (this._tokensLock)
				--this.AvailableTokens;
			this.ReleaseAsync(1);    // no need to await, intentionally dispatching the task
		}

		private async Task ReleaseAsync(int count)
		{
			CancellationToken ct = this._cts.Token;
			// Cancellation on dispose makes Task.Delay throw, so the release below is skipped and
			// the exception stays in the unobserved task.
			await Task.Delay(this.ReleasePeriod, ct);
			if (!ct.IsCancellationRequested)
			{
				// Returns exactly the tokens taken by one wait, never exceeding the limit set at
				// construction.
				this._semaphore.Release(count);
				lock (this._tokensLock)
					this.AvailableTokens += count;
			}
		}

		/// <inheritdoc/>
		public void Dispose()
		{
			// Cancelling first stops all delayed releases before the semaphore they would release
			// is disposed.
			try { this._cts?.Cancel(); }
			catch { }
			this._cts.TryDispose();
			this._semaphore.TryDispose();
		}
	}
}
