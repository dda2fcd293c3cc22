/*
 * A tutorial condition that holds only until it has been consumed once, with the count persisted
 * in PlayerPrefs. The key is built from the host component's root object name, its own name, its
 * type and, for TutorialShowObjects hosts, its position among them and the group index.
 */
using UnityEngine;

namespace GalvaVik
{
	public class TutorialConditionScreenActivateCountOnce : ITutorialCondition
	{
		private int TimesDisplayed
		{
			get
			{
				// The default of 1 means a key that has never been stored counts as one display.
				return PlayerPrefs.GetInt(this.id, 1);
			}
			set
			{
				PlayerPrefs.SetInt(this.id, value);
			}
		}

		public bool IsValid
		{
			get
			{
				return this.valid;
			}
		}

		public void Initalize(Component component)
		{
			string realTimeAnalytics = string.Empty;
			if (component is TutorialShowObjects)
			{
				TutorialShowObjects[] components = component.gameObject.GetComponents<TutorialShowObjects>();
				for (int i = 0; i < components.Length; i++)
				{
					int conditionIndex = components[i].GetConditionIndex(this);
					if (conditionIndex >= 0)
					{
						// For example, the second TutorialShowObjects on an object, with this
						// condition in group 3, gives "1_3".
						realTimeAnalytics = string.Format("{0}_{1}", i, conditionIndex);
						break;
					}
				}
			}
			this.id = string.Format("{0}_{1}_{2}_{3}", new object[]
			{
				component.transform.root.name,
				component.name,
				component.GetType(),
				realTimeAnalytics
			});
			// Evaluated once here: a stored value of 1 makes the condition valid. Consume raises
			// it to 2, so the condition fails from the next Initalize onward.
			this.valid = (this.TimesDisplayed == this.ActivateCount);
		}

		public void Consume()
		{
			this.TimesDisplayed++;
		}

		private string id;

		private bool valid;

		protected int ActivateCount = 1;
	}
}
