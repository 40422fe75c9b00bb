/*
 * Contract for subscribing to and publishing events by type.
 */
using System;

namespace Syvovo.Events
{
    public interface IEventDispatcher
    {
        void AddListener<T>(Action<T> listener);

        void DispatchEvent(object e);
    }
}
