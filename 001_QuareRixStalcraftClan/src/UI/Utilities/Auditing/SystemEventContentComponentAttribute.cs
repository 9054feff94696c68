/*
 * Marks a component class as the content view for a system event type, carrying the display name
 * and icon shown for that event. The generic subclass takes the event type from its type argument,
 * which must be a SystemEventInfoBase type.
 */
using Microsoft.AspNetCore.Components;
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace QuareRix.StalcraftClan.UI.Utilities.Auditing
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class SystemEventContentComponentAttribute : Attribute
    {
        public Type EventType { get; }
        public string DisplayName { get; }
        public string Icon { get; }

        public SystemEventContentComponentAttribute(Type eventType, string displayName, string icon)
        {
            // Event type and display name are required and throw ArgumentNullException when null;
            // the icon may be null.
            EventType = eventType ?? throw new ArgumentNullException(nameof(eventType));
            DisplayName = displayName ?? throw new ArgumentNullException(nameof(displayName));
            Icon = icon;
        }
    }

    public sealed class SystemEventContentComponentAttribute<TEvent> : SystemEventContentComponentAttribute
        where TEvent : SystemEventInfoBase
    {
        public SystemEventContentComponentAttribute(string displayName, string icon) 
            : base(typeof(TEvent), displayName, icon)
        {
        }
    }
}
