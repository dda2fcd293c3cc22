/*
 * The game-wide event channel, a service. Subscribe with unique set adds a handler only if it is
 * not already subscribed to that event type, so a subscriber that starts twice is still called once.
 */
using System;
using Sticky.Utils.Services;

namespace Sticky.Utils
{
	public class GlobalEvents : EventDispatcher, IService
	{
		public GlobalEvents() : base("GlobalEvents")
		{
		}

		public void Subscribe<T>(Action<T> handler, bool unique)
		{
			if (!unique || !IsSubscribed(typeof(T), handler))
			{
				Subscribe(handler);
			}
		}
	}
}
