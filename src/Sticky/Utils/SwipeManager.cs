/*
 * Turns the pointer (a touch, which Unity also reports as mouse button 0) into gestures, a service.
 * Each press makes a SwipeHandle that onSwipeDetected listeners follow while it lasts; the first
 * listener to recognise its gesture consumes it, which ends it for the others. A press released
 * unconsumed before it travelled the swipe distance is a tap.
 */
using System;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
	public class SwipeManager : MonoBehaviour, IService
	{
		public class SwipeHandle
		{
			internal bool released;
			private bool consumed;

			public SwipeHandle(Vector2 position)
			{
				FirstPosition = position;
				LastPosition = position;
			}

			public Vector2 FirstPosition { get; private set; }
			public Vector2 LastPosition { get; internal set; }

			public void Consume()
			{
				consumed = true;
			}

			public static implicit operator bool(SwipeHandle handle)
			{
				return !handle.released && !handle.consumed;
			}
		}

		public event Action<SwipeHandle> onSwipeDetected = delegate { };
		public event Action<SwipeHandle> onTapDetected = delegate { };

		private SwipeHandle current;

		public void Start()
		{
			current = null;
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Mouse0))
			{
				current = new SwipeHandle(Input.mousePosition);
				onSwipeDetected(current);
			}
			else if (current != null)
			{
				current.LastPosition = Input.mousePosition;
				if (!Input.GetKey(KeyCode.Mouse0))
				{
					bool tap = current && Vector2.Distance(current.LastPosition, current.FirstPosition) < SwipeInput.minimumPixelsForSwipe;
					current.released = true;
					if (tap)
					{
						onTapDetected(current);
					}
					current = null;
				}
			}
		}
	}
}
