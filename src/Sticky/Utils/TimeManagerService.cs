/*
 * Sets Time.timeScale from the time modifiers that owners ask for: the product of all of them, or 1
 * when there are none. Adding again for the same owner replaces its value.
 */
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
	public class TimeManagerService : IService
	{
		private readonly Dictionary<object, float> modifiers = new Dictionary<object, float>();

		public void AddTimeModifier(object owner, float timeScale)
		{
			modifiers[owner] = timeScale;
			Apply();
		}

		public void RemoveTimeModifier(object owner)
		{
			modifiers.Remove(owner);
			Apply();
		}

		private void Apply()
		{
			Time.timeScale = modifiers.Values.Aggregate(1f, (scale, modifier) => scale * modifier);
		}
	}
}
