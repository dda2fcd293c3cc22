/*
 * A tutorial condition that is met when the group before its own has been satisfied and its
 * objects are hidden again.
 */
using UnityEngine;

namespace GalvaVik
{
	public class TutorialPreviousConditionMet : ITutorialCondition
	{
		public bool IsValid
		{
			get
			{
				// Re-evaluated on every read, unlike the conditions that compute their result once
				// in Initalize.
				return this.objectShower.IsPreviousConditionMet(this);
			}
		}

		public void Initalize(Component component)
		{
			// The host must be a TutorialShowObjects, or the cast throws.
			this.objectShower = (TutorialShowObjects)component;
		}

		public void Consume()
		{
		}

		private TutorialShowObjects objectShower;
	}
}
