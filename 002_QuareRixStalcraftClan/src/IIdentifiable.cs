/*
 * An entity identified by a single Guid.
 */
using System;

namespace QuareRix.StalcraftClan
{
    public interface IIdentifiable
    {
        Guid ID { get; }
    }
}
