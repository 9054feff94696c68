/*
 * Optimistic concurrency helpers over IOptimisticLockable.ResourceVersion: an update stamps a
 * fresh Guid, and ThrowIfConflict throws ResourceVersionConflictException when the held version
 * differs from the expected one. Checking must come before stamping, since stamping replaces the
 * version being compared.
 */
namespace QuareRix.StalcraftClan;

public static class OptimisticLockableExtensions
{
    public static void UpdateResourceVersion(this IOptimisticLockable item, Guid resourceVersion)
    {
        item.ResourceVersion = resourceVersion;
    }

    public static void UpdateResourceVersion(this IOptimisticLockable item)
        => item.UpdateResourceVersion(Guid.NewGuid());

    public static void ThrowIfConflict(this IOptimisticLockable item, Guid resourceVersion)
    {
        if (item.ResourceVersion != resourceVersion)
            throw new ResourceVersionConflictException();
    }

    public static void ThrowIfConflict(this IOptimisticLockable item, IOptimisticLockable other)
        => item.ThrowIfConflict(other.ResourceVersion);
}
