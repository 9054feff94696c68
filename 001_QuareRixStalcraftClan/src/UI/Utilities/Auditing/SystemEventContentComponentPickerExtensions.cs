/*
 * Adds lookups by generic type argument or by event instance. The instance form passes the event's
 * runtime type, not its declared type, to the picker.
 */
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace QuareRix.StalcraftClan.UI.Utilities.Auditing
{
    public static class SystemEventContentComponentPickerExtensions
    {
        public static SystemEventContentComponentData FindComponentForEvent<TEvent>(this ISystemEventContentComponentPicker picker) 
            where TEvent : SystemEventInfoBase
            => picker.FindComponentForEvent(typeof(TEvent));

        public static SystemEventContentComponentData FindComponentForEvent(this ISystemEventContentComponentPicker picker, SystemEventInfoBase systemEvent)
            => picker.FindComponentForEvent(systemEvent.GetType());
    }
}
