/*
 * Hides configured groups of GameObjects on Awake and shows each group the first time all of its
 * tutorial conditions are met. Conditions are set in the inspector as type names and created by
 * reflection; each receives this component in Initalize and may call back into GetConditionIndex
 * or IsPreviousConditionMet. Update checks every group each frame, consumes a group's conditions
 * once when it shows, and records the group so it is never handled again.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils;
using UnityEngine;

namespace GalvaVik
{
	public class TutorialShowObjects : MonoBehaviour
	{
		protected void Awake()
		{
			this.Initialize();
		}

		protected void Update()
		{
			for (int i = 0; i < this.objectsToEnable.Length; i++)
			{
				bool flag = this.ConditionsMet(this.objectsToEnable[i].ConditionInstances);
				// A group counts as handled even if its objects are hidden later, so it shows at
				// most once per component lifetime.
				if (flag && !this.handledObjectGroups.Contains(this.objectsToEnable[i]))
				{
					this.SetObjectsEnabled(this.objectsToEnable[i].ObjectsToEnable, true);
					this.Consume(this.objectsToEnable[i].ConditionInstances);
					this.handledObjectGroups.Add(this.objectsToEnable[i]);
				}
			}
		}

		private void Initialize()
		{
			for (int i = 0; i < this.objectsToEnable.Length; i++)
			{
				TutorialShowObjects.ObjectGroup objectGroup = this.objectsToEnable[i];
				this.SetObjectsEnabled(objectGroup.ObjectsToEnable, false);
				objectGroup.ConditionInstances = new ITutorialCondition[objectGroup.Conditions.Length];
				for (int j = 0; j < objectGroup.Conditions.Length; j++)
				{
					// The instance is stored before Initalize is called, so a condition that looks
					// itself up through GetConditionIndex is found in its own group. That lookup
					// returns before it reaches any later group whose instance array does not
					// exist yet.
					objectGroup.ConditionInstances[j] = (ITutorialCondition)Activator.CreateInstance(Type.GetType(objectGroup.Conditions[j]));
					objectGroup.ConditionInstances[j].Initalize(this);
				}
			}
			this.handledObjectGroups = new List<TutorialShowObjects.ObjectGroup>();
		}

		public void SetObjectsEnabled(GameObject[] objectsToEnable, bool visible)
		{
			for (int i = 0; i < objectsToEnable.Length; i++)
			{
				objectsToEnable[i].SetActive(visible);
			}
		}

		/// <summary>
		/// Returns false for conditions in group 0 and for conditions that are not found, which
		/// give -1.
		/// </summary>
		public bool IsPreviousConditionMet(ITutorialCondition condition)
		{
			int conditionIndex = this.GetConditionIndex(condition);
			if (conditionIndex >= 1)
			{
				TutorialShowObjects.ObjectGroup objectGroup = this.objectsToEnable[conditionIndex - 1];
				return this.ConditionsMet(objectGroup.ConditionInstances) && this.AreObjectDisabled(objectGroup.ObjectsToEnable);
			}
			return false;
		}

		/// <summary>
		/// Returns the index of the group that contains the condition, not the condition's position
		/// within the group. The match is by reference.
		/// </summary>
		public int GetConditionIndex(ITutorialCondition condition)
		{
			for (int i = 0; i < this.objectsToEnable.Length; i++)
			{
				for (int j = 0; j < this.objectsToEnable[i].ConditionInstances.Length; j++)
				{
					if (this.objectsToEnable[i].ConditionInstances[j] == condition)
					{
						return i;
					}
				}
			}
			return -1;
		}

		private bool ConditionsMet(ITutorialCondition[] conditions)
		{
			for (int i = 0; i < conditions.Length; i++)
			{
				// Null entries count as met, so an empty array or one holding only nulls is
				// satisfied.
				if (conditions[i] != null && !conditions[i].IsValid)
				{
					return false;
				}
			}
			return true;
		}

		private void Consume(ITutorialCondition[] conditions)
		{
			for (int i = 0; i < conditions.Length; i++)
			{
				if (conditions[i] != null)
				{
					conditions[i].Consume();
				}
			}
		}

		/// <summary>
		/// An object counts as disabled when it is inactive itself or when its first child is
		/// inactive. An active object therefore needs at least one child.
		/// </summary>
		private bool AreObjectDisabled(GameObject[] gameObjects)
		{
			for (int i = 0; i < gameObjects.Length; i++)
			{
				if (gameObjects[i].activeSelf && gameObjects[i].transform.GetChild(0).gameObject.activeSelf)
				{
					return false;
				}
			}
			return true;
		}

		[SerializeField]
		private TutorialShowObjects.ObjectGroup[] objectsToEnable;

		private List<TutorialShowObjects.ObjectGroup> handledObjectGroups;

		[Serializable]
		private class ObjectGroup
		{
			[SerializeField]
			public GameObject[] ObjectsToEnable;

			[TypeDropdown(typeof(ITutorialCondition), null)]
			public string[] Conditions;

			[NonSerialized]
			public ITutorialCondition[] ConditionInstances;
		}
	}
}
