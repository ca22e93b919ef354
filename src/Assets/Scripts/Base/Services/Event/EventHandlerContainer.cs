/*
 * Holds the listeners for one struct event type; the empty non-generic base lets EventService keep
 * containers of different types in one dictionary.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Base.Services.Event
{
    public class EventHandlerContainer<TType> : EventHandlerContainer where TType : struct
    {
        private readonly List<Action<TType>> _listeners;

        public EventHandlerContainer() : base()
        {
            _listeners = new List<Action<TType>>();
        }

        public void Invoke(TType data)
        {
            // Listeners run synchronously in the order they were added.
            _listeners.ForEach(e => e.Invoke(data));
        }

        public void AddListener(Action<TType> listener)
        {
            _listeners.Add(listener);
        }

        public void RemoveListener(Action<TType> listener)
        {
            // Removes the first matching delegate; one that was never added is ignored.
            _listeners.Remove(listener);
        }

        public void Clear()
        {
            _listeners.Clear();
        }
    }

    public abstract class EventHandlerContainer
    {
        
    }
}
