/*
 * Type-keyed publish and subscribe: each struct event type maps to one container created on first
 * subscription, and Send runs that container's listeners synchronously. Initialize and
 * Deinitialize do nothing.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Base.Services.Event
{
    public class EventService : IService
    {
        /// <summary>
        /// Each key typeof(TType) always holds an EventHandlerContainer&lt;TType&gt;, which is what
        /// makes the cast in GetHandlers hold.
        /// </summary>
        private readonly Dictionary<Type, EventHandlerContainer> subsribes = new Dictionary<Type, EventHandlerContainer>();

        public void AddSubscriber<TType>(Action<TType> listener) where TType : struct
        {
            var type = typeof(TType);

            if (!subsribes.ContainsKey(type))
            {
                subsribes.Add(type, new EventHandlerContainer<TType>());
            }
            GetHandlers<TType>().AddListener(listener);
        }

        /// <summary>
        /// Hands the event to every listener of its type; with none, nothing happens.
        /// </summary>
        public void Send<TType>(TType data) where TType : struct
        {
            if (subsribes.ContainsKey(typeof(TType)))
            {
                GetHandlers<TType>().Invoke(data);
            }
        }

        public void Clear()
        {
            subsribes.Clear();
        }

        public void UnsubscrubeByType<TType>() where TType : struct
        {
            // Drops every listener of that type at once.
            subsribes.Remove(typeof(TType));
        }

        public void Unsubscribe<TType>(Action<TType> listener) where TType : struct
        {
            // Indexes the dictionary directly, so unsubscribing from a type with no container
            // throws KeyNotFoundException.
            GetHandlers<TType>().RemoveListener(listener);
        }

        private EventHandlerContainer<TType> GetHandlers<TType>() where TType : struct
        {
            return (EventHandlerContainer<TType>)subsribes[typeof(TType)];
        }

        public void Initialize()
        {

        }

        public void Deinitialize()
        {

        }
    }
}
