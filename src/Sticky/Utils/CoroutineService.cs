/*
 * Runs coroutines for code that is not a MonoBehaviour. Each coroutine belongs to a context, the
 * object that started it, and StopContext stops every coroutine of that context at once while the
 * other contexts run on. A context exists from StartContext or its first coroutine until it is
 * stopped.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
	public class CoroutineService : MonoBehaviour, IService
	{
		private readonly Dictionary<object, List<Coroutine>> contexts = new Dictionary<object, List<Coroutine>>();

		public void StartContext(object context)
		{
			if (!contexts.ContainsKey(context))
			{
				contexts[context] = new List<Coroutine>();
			}
		}

		public bool HasContext(object context)
		{
			return contexts.ContainsKey(context);
		}

		public Coroutine StartCoroutine(IEnumerator routine, object context)
		{
			StartContext(context);
			var coroutines = contexts[context];
			var coroutine = StartCoroutine(routine);
			coroutines.Add(coroutine);
			return coroutine;
		}

		public void StopContext(object context)
		{
			List<Coroutine> coroutines;
			if (contexts.TryGetValue(context, out coroutines))
			{
				contexts.Remove(context);
				foreach (var coroutine in coroutines)
				{
					StopCoroutine(coroutine);
				}
			}
		}
	}
}
