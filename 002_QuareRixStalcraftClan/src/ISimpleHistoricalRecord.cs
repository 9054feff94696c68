/*
 * A value paired with the timestamp at which it was recorded.
 */
using System;

namespace QuareRix.StalcraftClan
{
    public interface ISimpleHistoricalRecord<TItem>
    {
        TItem Value { get; }
        DateTime Timestamp { get; }
    }
}
