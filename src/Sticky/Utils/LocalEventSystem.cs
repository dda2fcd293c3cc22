/*
 * An event channel of one object, such as the runner: triggers it enters send their events to it,
 * and its own components hear them. The channel is made on first use, since other components ask
 * for it in their Awake, and it is torn down with the object.
 */
using UnityEngine;

namespace Sticky.Utils
{
	public class LocalEventSystem : MonoBehaviour
	{
		private IEventDispatcher dispatcher;

		public IEventDispatcher Dispatcher
		{
			get { return dispatcher ?? (dispatcher = new EventDispatcher(name)); }
		}

		private void OnDestroy()
		{
			Dispatcher.Dispose();
		}
	}
}
