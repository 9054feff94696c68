/*
 * Exercises EntityCache and PermanentEntityCache. An entry carries an optional absolute,
 * fixed-lifetime or sliding expiration. An expired entry is never returned, and CachedCount drops
 * it once a read or search meets it. The permanent cache matches keys with the comparer it is
 * given.
 */
using QuareRix.StalcraftClan.Caching;
using QuareRix.StalcraftClan.Caching.Services;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

public class EntityCacheTests
{
    [Fact]
    public void ExpiredEntriesAreNotServedAndGetDropped()
    {
        var cache = new EntityCache<string, string>();
        cache.AddOrReplace("past", "p", new AbsoluteEntityExpiration(DateTime.UtcNow.AddSeconds(-1)));
        cache.AddOrReplace("future", "f", new AbsoluteEntityExpiration(DateTime.UtcNow.AddHours(1)));
        cache.AddOrReplace("forever", "x", null);
        cache.AddOrReplace("gone", "g", new AbsoluteEntityExpiration(DateTime.UtcNow.AddSeconds(-1)));

        // Reading the expired key drops it, so the count falls from 4 to 3. The Contains search
        // then meets "g" and drops it too, leaving 2. The entry with a null expiration does not
        // expire.
        Assert.False(cache.TryGet("past", out _));
        Assert.Equal(3, cache.CachedCount);
        Assert.False(EntityCacheExtensions.Contains(cache, (string e) => e == "g"));
        Assert.Equal(2, cache.CachedCount);
        Assert.Equal(["f", "x"], cache.Find(_ => true).Order());
        Assert.Equal("f", cache.Get("future"));
    }

    [Fact]
    public void DefaultExpirationAppliesWhenNoneIsGiven()
    {
        var cache = new EntityCache<int, string> { DefaultExpiration = new AbsoluteEntityExpiration(DateTime.UtcNow.AddSeconds(-1)) };
        cache.AddOrReplace(1, "a");
        Assert.False(cache.TryGet(1, out _));
        Assert.Equal(0, cache.CachedCount);
    }

    [Fact]
    public void SlidingLifetimeRestartsOnReadButFixedLifetimeDoesNot()
    {
        var lifetime = TimeSpan.FromMilliseconds(500);
        var cache = new EntityCache<string, string>();
        cache.AddOrReplace("sliding", "s", new SlidingEntityExpiration(lifetime));
        cache.AddOrReplace("fixed", "f", new TimeSpanEntityExpiration(lifetime));

        // With a 500 ms lifetime, the read at 300 ms restarts the sliding entry, so it outlives
        // the fixed one at 600 ms. The test relies on the 200 ms margins on either side of the
        // lifetime.
        Thread.Sleep(300);
        Assert.True(cache.TryGet("sliding", out _));
        Assert.True(cache.TryGet("fixed", out _));
        Thread.Sleep(300);
        Assert.True(cache.TryGet("sliding", out _));
        Assert.False(cache.TryGet("fixed", out _));
        Assert.Throws<ArgumentException>(() => new TimeSpanEntityExpiration(TimeSpan.Zero));
    }

    [Fact]
    public void PermanentCacheKeepsLatestValuePerKey()
    {
        var cache = new PermanentEntityCache<string, int>(StringComparer.OrdinalIgnoreCase);
        cache.AddOrReplace("a", 1);
        cache.AddOrReplace("A", 2);
        cache.AddOrReplace("b", 3);
        Assert.Equal(2, cache.Get("a"));
        cache.RemoveWhere(v => v > 2);
        Assert.Equal([2], cache.Find(_ => true));
        Assert.False(cache.TryGet("b", out _));
    }
}
