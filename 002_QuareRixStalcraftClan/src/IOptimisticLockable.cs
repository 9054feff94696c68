using System;

namespace QuareRix.StalcraftClan
{
    /// <summary>
    /// An entity carrying a settable version Guid for optimistic concurrency.
    /// </summary>
    public interface IOptimisticLockable
    {
        Guid ResourceVersion { get; set; }
    }
}
