/*
 * Declares a lookup from an event's runtime type to its content component data.
 */
using System;

namespace QuareRix.StalcraftClan.UI.Utilities.Auditing
{
    public interface ISystemEventContentComponentPicker
    {
        SystemEventContentComponentData FindComponentForEvent(Type eventType);
    }
}
