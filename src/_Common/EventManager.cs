/*
 * Keeps one ordered listener list per event name and calls the whole list when that name is
 * triggered. Both listener shapes share each list. A list is created on first listen and kept even
 * after it empties.
 */
namespace _Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A string-keyed event bus. Listeners take the event's arguments dictionary or nothing; the
    /// arguments may be null.
    /// </summary>
    public class EventManager
    {
        private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

        public void StartListening(string eventName, Action listener)
        {
            Add(eventName, listener);
        }

        public void StartListening(string eventName, Action<Dictionary<string, object>> listener)
        {
            Add(eventName, listener);
        }

        public void StopListening(string eventName, Action listener)
        {
            Remove(eventName, listener);
        }

        public void StopListening(string eventName, Action<Dictionary<string, object>> listener)
        {
            Remove(eventName, listener);
        }

        public void TriggerEvent(string eventName, Dictionary<string, object> args)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(eventName, out list))
            {
                // Triggering a name nobody has listened to does nothing. The args, null included,
                // are passed through unchanged.
                return;
            }

            // Iterating a copy lets a listener add or remove listeners, even for this event,
            // without breaking the loop. Such changes apply from the next trigger.
            foreach (var listener in list.ToArray())
            {
                // Only the two StartListening overloads add, so anything that is not the
                // dictionary form was stored as a plain Action and the cast holds.
                var withArgs = listener as Action<Dictionary<string, object>>;
                if (withArgs != null)
                {
                    withArgs(args);
                }
                else
                {
                    ((Action)listener)();
                }
            }
        }

        private void Add(string eventName, Delegate listener)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(eventName, out list))
            {
                list = new List<Delegate>();
                listeners[eventName] = list;
            }

            // Duplicates are kept, so a listener added twice runs twice per trigger.
            list.Add(listener);
        }

        private void Remove(string eventName, Delegate listener)
        {
            List<Delegate> list;
            if (listeners.TryGetValue(eventName, out list))
            {
                // List.Remove drops only the first equal delegate, so a double registration needs
                // two removals. Unknown names or listeners are ignored.
                list.Remove(listener);
            }
        }
    }
}
