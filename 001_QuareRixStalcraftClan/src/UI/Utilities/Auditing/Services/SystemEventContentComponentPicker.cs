/*
 * Maps system event types to the Blazor components that display their content, found by scanning
 * the app assembly for component classes marked with the content component attribute. The first
 * lookup builds a dictionary keyed by event type under a lock, and later lookups read it without
 * locking. An event type with no registered component returns null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using System.Reflection;
using System.Runtime.CompilerServices;
using QuareRix.StalcraftClan.Utilities.Auditing;

namespace QuareRix.StalcraftClan.UI.Utilities.Auditing.Services
{
    public sealed class SystemEventContentComponentPicker : ISystemEventContentComponentPicker
    {
        private static object _lock = new object();
        /// <summary>
        /// Stays null until the first lookup and is assigned only once the scan has finished, so a
        /// non-null value means loading is done.
        /// </summary>
        private Dictionary<Type, SystemEventContentComponentData> _knownComponents;

        private readonly ILogger _log;

        public SystemEventContentComponentPicker(ILogger<SystemEventContentComponentPicker> log)
        {
            _log = log;
        }

        public SystemEventContentComponentData FindComponentForEvent(Type eventType)
        {
            EnsureKnownComponentsLoaded();
            _knownComponents.TryGetValue(eventType, out SystemEventContentComponentData result);
            return result;
        }

        private void EnsureKnownComponentsLoaded()
        {
            // Fast path without the lock; the second null check inside the lock stops a thread
            // that waited on it from scanning again.
            if (_knownComponents != null)
                return;
            lock (_lock)
            {
                if (_knownComponents != null)
                    return;

                // Candidates are concrete classes in the app assembly that derive from
                // ComponentBase, are not compiler-generated and carry either form of the
                // attribute.
                Type[] componentTypes = typeof(Program).Assembly.ExportedTypes
                    .Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(ComponentBase)))
                    .Where(t => !Attribute.IsDefined(t, typeof(CompilerGeneratedAttribute)))
                    .Where(t => Attribute.IsDefined(t, typeof(SystemEventContentComponentAttribute)) || Attribute.IsDefined(t, typeof(SystemEventContentComponentAttribute<>)))
                    .ToArray();

                Dictionary<Type, SystemEventContentComponentData> list = new(componentTypes.Length);
                foreach (Type type in componentTypes)
                {
                    // Although the attribute allows multiple uses, only the first one found is
                    // read; the next line tries the generic form when this lookup finds nothing.
                    SystemEventContentComponentAttribute attr = type.GetCustomAttributes<SystemEventContentComponentAttribute>().FirstOrDefault();
                    attr ??= type.GetCustomAttributes(typeof(SystemEventContentComponentAttribute<>)).FirstOrDefault() as SystemEventContentComponentAttribute;
                    if (attr != null)
                    {
                        SystemEventContentComponentData data = new(attr.EventType, type, attr.DisplayName, attr.Icon);
                        // Each event type may map to one component only: a second component for
                        // the same event type makes Add throw, and the whole scan fails.
                        list.Add(data.EventType, data);
                        _log.LogDebug("Loaded component {ComponentType} for system event {EventType}", data.ComponentType.Name, data.EventType.Name);
                    }
                }
                _log.LogDebug("Loaded {Count} system event components", list.Count);
                _knownComponents = list;
            }
        }
    }
}
