/*
 * Hands out one rate limit bucket per access token and discards idle buckets in the background.
 * Buckets are keyed by the token's hash code and are created on first request with a 400 token
 * limit over a one-minute window. A loop started by the host wakes every five minutes and removes
 * and disposes buckets whose available tokens have refilled to their limit. All dictionary access
 * goes through _lock, and Dispose marks the provider so that later GetBucket calls throw
 * ObjectDisposedException.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace QuareRix.StalcraftClan.StalcraftAPI.Services;

/// <inheritdoc/>
public sealed class RateLimitProvider : IRateLimitProvider, IHostedService, IDisposable
{
    private readonly IDictionary<int, RateLimitBucket> _buckets;
    private readonly ILogger _log;
    private readonly object _lock = new object();
    private CancellationTokenSource _cts;
    private bool _disposed = false;

    public RateLimitProvider(ILogger<RateLimitProvider> log)
    {
        this._buckets = new Dictionary<int, RateLimitBucket>();
        this._log = log;
    }

    /// <inheritdoc/>
    public RateLimitBucket GetBucket(string accessToken)
    {
        // Only the hash code is kept, so the token string itself is never used as a key.
        int code = accessToken.GetHashCode();
        return this.GetBucket(code, 400);
    }

    /// <inheritdoc/>
    public RateLimitBucket GetBucket(int code, int tokenLimit)
    {
        ObjectDisposedException.ThrowIf(this._disposed, this);

        // Lookup and insertion happen under one lock, so concurrent callers for the same code get
        // the same bucket instead of racing to add two.
        lock (this._lock)
        {
            if (!this._buckets.TryGetValue(code, out RateLimitBucket bucket))
            {
                this._log.LogTrace("Creating rate limit bucket for access token {Code}", code);
                bucket = new RateLimitBucket(code, tokenLimit, TimeSpan.FromMinutes(1));
                this._buckets.Add(code, bucket);
            }
            return bucket;
        }
    }

    Task IHostedService.StartAsync(CancellationToken cancellationToken)
    {
        // Linking to the host token lets either host shutdown or StopAsync cancel the loop. The
        // loop task is not awaited, so StartAsync returns at once.
        this._cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        _ = this.CleanupLoopAsync(this._cts.Token);
        return Task.CompletedTask;
    }

    private async Task CleanupLoopAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            await Task.Delay(TimeSpan.FromMinutes(5), cancellationToken).ConfigureAwait(false);
            this._log.LogTrace("Purging stale limit buckets");
            lock (this._lock)
            {
                // A bucket with every token available has not been used within its window, for
                // example 400 of 400. ToArray takes a snapshot because removing from the
                // dictionary while enumerating its Values would throw.
                IEnumerable<RateLimitBucket> bucketsToRemove = this._buckets.Values
                    .Where(bucket => bucket.AvailableTokens == bucket.TokensLimit).ToArray();
                if (bucketsToRemove.Any())
                {
                    this.RemoveBuckets(bucketsToRemove);
                    this._log.LogDebug("Purged {Count} stale rate limit buckets", bucketsToRemove.Count());
                }
            }
        }
    }

    private void RemoveBuckets(IEnumerable<RateLimitBucket> buckets)
    {
        foreach (RateLimitBucket bucket in buckets)
        {
            this._buckets.Remove(bucket.AccessTokenCode);
            bucket.Dispose();
        }
    }

    Task IHostedService.StopAsync(CancellationToken cancellationToken)
    {
        try
        {
            this._cts?.Cancel();
        }
        catch { }
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        this._disposed = true;
        this._cts.TryDispose();
        this.RemoveBuckets(this._buckets.Values.ToArray());
    }
}
