/*
 * Holds one event-to-component mapping read from a content component attribute: the event type,
 * the component type that renders it, and the event's display name and icon.
 */
using Microsoft.AspNetCore.Components;

namespace QuareRix.StalcraftClan.UI.Utilities.Auditing
{
    public sealed class SystemEventContentComponentData
    {
        public Type EventType { get; }
        public Type ComponentType { get; }
        public string EventName { get; }
        public string EventIcon { get; }

        public SystemEventContentComponentData(Type eventType, Type componentType, string eventName, string eventIcon)
        {
            EventType = eventType ?? throw new ArgumentNullException(nameof(eventType));
            // Unlike the event type and name, the component type and icon are not checked for
            // null.
            ComponentType = componentType;
            EventName = eventName ?? throw new ArgumentNullException(nameof(eventName));
            EventIcon = eventIcon;
        }
    }
}
