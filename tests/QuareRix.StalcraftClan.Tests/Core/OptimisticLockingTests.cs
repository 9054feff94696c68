/*
 * Checks the optimistic-lock contract on a minimal lockable type. A copy holding the stored
 * version passes, and once the stored version is bumped the old copy conflicts with an exception
 * that reports HTTP 409.
 */
using System.Net;
using Xunit;

namespace QuareRix.StalcraftClan.Tests.Core;

public class OptimisticLockingTests
{
    private sealed class Resource : IOptimisticLockable
    {
        public Guid ResourceVersion { get; set; }
    }

    [Fact]
    public void StaleVersionConflictsAfterUpdate()
    {
        var stored = new Resource { ResourceVersion = Guid.NewGuid() };
        var copy = new Resource { ResourceVersion = stored.ResourceVersion };
        // Both sides hold the same version, so this call must not throw.
        stored.ThrowIfConflict(copy);

        stored.UpdateResourceVersion();
        Assert.NotEqual(copy.ResourceVersion, stored.ResourceVersion);
        var ex = Assert.Throws<ResourceVersionConflictException>(() => stored.ThrowIfConflict(copy));
        Assert.Equal(HttpStatusCode.Conflict, ((IApiException)ex).StatusCode);
        // An empty version conflicts as well, because the stored side now holds a fresh non-empty
        // version.
        Assert.Throws<ResourceVersionConflictException>(() => stored.ThrowIfConflict(Guid.Empty));
    }
}
