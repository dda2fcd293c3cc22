/*
 * Listens to every event on a source dispatcher and remembers only the latest one whose exact type
 * the filter maps. SendEvent first passes that event to close-event handlers registered for a
 * compatible type. It then sends a newly created instance of the mapped type to each destination
 * dispatcher. Dispose removes the subscription from the source. The nested Filter resolves
 * mappings from a serialized list of from/to type pairs.
 */
using Sticky.Utils.Nodes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Flow
{
    public class FlowEventRemapper : IDisposable
    {
        public readonly IEventDispatcher SourceDispatcher;
        public readonly IEnumerable<IEventDispatcher> DestinationDispatchers;

        public FlowEventRemapper(IEventDispatcher from, IEnumerable<IEventDispatcher> to, IFilter<Type> filter)
        {
            SourceDispatcher = from;
            DestinationDispatchers = to;
            this.filter = filter;

            SourceDispatcher.SubscribeToAll(ReceiveEvent);
        }

        readonly Dictionary<Type, Action<object>> closeEventListeners = new Dictionary<Type, Action<object>>();
        /// <summary>
        /// Handlers are keyed by exact T, so a second registration for the same T throws from
        /// Dictionary.Add. The wrapper casts the stored object back to T.
        /// </summary>
        public void RegisterForCloseEvent<T>(Action<T> handler)
            where T : IEvent
        {
            closeEventListeners.Add(typeof(T), obj =>
            {
                handler((T)obj);
            });
        }

        IFilter<Type> filter;
        /// <summary>
        /// This is never cleared, so each SendEvent call repeats the same event until a newer
        /// mappable one arrives.
        /// </summary>
        object lastMappableEvent = null;

        public void SendEvent()
        {
            if (lastMappableEvent != null)
            {
                var eventType = lastMappableEvent.GetType();
                // IsAssignableFrom lets a handler for a base type receive derived events. For
                // example, a handler registered for FlowEvent fires for any FlowEvent subclass.
                foreach (var kvp in closeEventListeners)
                    if (kvp.Key.IsAssignableFrom(eventType))
                        kvp.Value(lastMappableEvent);

                var newEventType = filter.Map(eventType);
                if (newEventType != null)
                {
                    // Destinations do not receive the original event. Each gets an object created
                    // from the mapped type's name with an empty argument array.
                    foreach (var endpoint in DestinationDispatchers)
                        endpoint.Invoke(newEventType, Reflect.Instantiate(newEventType.ToString(), new object[0]));
                }
            }
        }

        public void Dispose()
        {
            SourceDispatcher.UnsubscribeToAll(ReceiveEvent);
        }

        void ReceiveEvent(object evt)
        {
            // An event whose exact type has no mapping is ignored and leaves the earlier
            // remembered event in place.
            if (filter.HasMapping(evt.GetType()))
                lastMappableEvent = evt;
        }

        public interface IFilter<T> where T : class
        {
            T Map(T source);

            bool HasMapping(T source);
        }

        [Serializable]
        public class Filter : IFilter<Type>
        {
            [Serializable]
            public class FilterEntry
            {
                [TypeDropdown(typeof(FlowEvent))]
                public SerializedType from;
                [TypeDropdown(typeof(FlowEvent))]
                public SerializedType to;
            }

            [SerializeField]
            List<FilterEntry> mapping;

            /// <summary>
            /// Types are compared exactly and the first matching entry wins. With entries A→B and
            /// A→C, Map(A) returns B, and a type with no entry gives null.
            /// </summary>
            public Type Map(Type source)
            {
                foreach (var item in mapping)
                {
                    if ((Type)item.from == source)
                        return (Type)item.to;
                }

                return null;
            }

            public bool HasMapping(Type source)
            {
                foreach (var item in mapping)
                {
                    if ((Type)item.from == source)
                        return true;
                }

                return false;
            }
        }
    }
}
