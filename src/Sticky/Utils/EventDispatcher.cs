/*
 * A named event channel. Handlers are kept per event type, in the order they subscribed, together
 * with the delegate they were given as so that Unsubscribe finds them again. Invoke calls the
 * handlers of the type and then those subscribed to every event, working on a copy of the lists so
 * a handler may unsubscribe while it runs.
 */
using System;
using System.Collections.Generic;
using Handlers = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Delegate, System.Action<object>>>;

namespace Sticky.Utils
{
	public class EventDispatcher : IEventDispatcher
	{
		private readonly Dictionary<Type, Handlers> handlers = new Dictionary<Type, Handlers>();
		private readonly List<Action<object>> allHandlers = new List<Action<object>>();

		public EventDispatcher(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public void SubscribeToAll(Action<object> handler)
		{
			allHandlers.Add(handler);
		}

		public void SubscribeToType(Type type, Action handler)
		{
			Add(type, handler, e => handler());
		}

		public void Subscribe<T>(Action<T> handler)
		{
			Add(typeof(T), handler, e => handler((T)e));
		}

		public void Unsubscribe<T>(Action<T> handler)
		{
			Handlers list;
			if (handlers.TryGetValue(typeof(T), out list))
			{
				int index = list.FindLastIndex(h => h.Key.Equals(handler));
				if (index >= 0)
				{
					list.RemoveAt(index);
				}
			}
		}

		public void UnsubscribeToAll(Action<object> handler)
		{
			allHandlers.Remove(handler);
		}

		public void Invoke<T>(T eventObject)
		{
			Invoke(typeof(T), eventObject);
		}

		public void Invoke(Type type, object eventObject)
		{
			Handlers list;
			if (handlers.TryGetValue(type, out list))
			{
				foreach (var handler in list.ToArray())
				{
					handler.Value(eventObject);
				}
			}
			foreach (var handler in allHandlers.ToArray())
			{
				handler(eventObject);
			}
		}

		protected bool IsSubscribed(Type type, Delegate handler)
		{
			Handlers list;
			return handlers.TryGetValue(type, out list) && list.Exists(h => h.Key.Equals(handler));
		}

		public void Dispose()
		{
			handlers.Clear();
			allHandlers.Clear();
		}

		private void Add(Type type, Delegate handler, Action<object> call)
		{
			Handlers list;
			if (!handlers.TryGetValue(type, out list))
			{
				handlers[type] = list = new Handlers();
			}
			list.Add(new KeyValuePair<Delegate, Action<object>>(handler, call));
		}
	}
}
