/*
 * Destroys Unity objects on the main thread for code that lets them go elsewhere, such as a
 * finalizer: Destroy only queues the object, and the next Update destroys it.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
	public class ObjectDestroyerService : MonoBehaviour, IService
	{
		private readonly Queue<Object> pending = new Queue<Object>();

		public new void Destroy(Object obj)
		{
			lock (pending)
			{
				pending.Enqueue(obj);
			}
		}

		private void Update()
		{
			lock (pending)
			{
				while (pending.Count > 0)
				{
					Object.Destroy(pending.Dequeue());
				}
			}
		}
	}
}
