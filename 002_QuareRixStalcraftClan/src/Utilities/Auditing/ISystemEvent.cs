/*
 * An identifiable system event with the time it happened.
 */
using QuareRix.StalcraftClan.Utilities.Serialization;

namespace QuareRix.StalcraftClan.Utilities.Auditing;

public interface ISystemEvent : IIdentifiable
{
    DateTime Timestamp { get; }
}
