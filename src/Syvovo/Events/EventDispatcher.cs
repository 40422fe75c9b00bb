/*
 * Keeps listeners in lists keyed by the event type they were added for and calls them in the order
 * they were added. Matching uses the exact runtime type, so a listener for a base type never hears
 * events of derived types.
 */
using System;
using System.Collections.Generic;

namespace Syvovo.Events
{
    /// <summary>
    /// Hands each event to the listeners added for its exact type.
    /// </summary>
    public class EventDispatcher : IEventDispatcher
    {
        private readonly Dictionary<Type, List<Action<object>>> _listeners = new Dictionary<Type, List<Action<object>>>();

        public void AddListener<T>(Action<T> listener)
        {
            if (!_listeners.TryGetValue(typeof(T), out var listeners))
            {
                _listeners[typeof(T)] = listeners = new List<Action<object>>();
            }

            // Wrapping lets one dictionary hold every type. The cast cannot fail because only
            // events of exactly type T reach this list.
            listeners.Add(e => listener((T)e));
        }

        public void DispatchEvent(object e)
        {
            if (_listeners.TryGetValue(e.GetType(), out var listeners))
            {
                // Iterating over a copy lets a listener add listeners during dispatch; those hear
                // only later events.
                foreach (var listener in listeners.ToArray())
                {
                    listener(e);
                }
            }
        }
    }
}
