/*
 * A static event bus keyed by string. Listeners register per event type, optionally for a single
 * call, and DispatchEvent calls the matching listeners in the order they registered.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Core.EventSystem
{
    public delegate void EventListener(string eventType, Dictionary<string, object> payload);

    public static class EventDispatcher
    {
        private static readonly List<(string eventType, EventListener listener, bool once)> Listeners = new List<(string, EventListener, bool)>();

        public static void AddEventListener(string eventType, EventListener listener, bool once)
        {
            Listeners.Add((eventType, listener, once));
        }

        public static void DispatchEvent(string eventType, Dictionary<string, object> payload = null)
        {
            // FindAll returns a copy, so removals inside the loop do not disturb it, and listeners
            // added during a dispatch wait for the next one.
            foreach (var entry in Listeners.FindAll(e => e.eventType == eventType))
            {
                if (entry.once)
                {
                    // A once listener is removed before it runs, so dispatching the same event
                    // from inside it does not call it again.
                    Listeners.Remove(entry);
                }
                entry.listener(eventType, payload);
            }
        }
    }
}
