/*
 * A named event channel. Handlers subscribe to one event type, to a type without a payload, or to
 * every event, and Invoke delivers an event object to them. The channel is disposable so its owner
 * can tear it down.
 */
using System;

namespace Sticky.Utils
{
	public interface IEventDispatcher : IDisposable
	{
		string Name { get; }

		void SubscribeToAll (Action<object> handler);
		void SubscribeToType (Type type, Action handler);
		void Subscribe<T>(Action<T> handler);
		
		void Unsubscribe<T>(Action<T> handler);
		void UnsubscribeToAll (Action<object> handler);

		void Invoke<T>(T eventObject);
		void Invoke (Type type, object eventObject);
	}
}
