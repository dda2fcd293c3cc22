/*
 * The texts that describe the objectives, per objective type and whether it counts within a single
 * run; a text's {value} and other parameters are filled in by the display. Loaded from Resources.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Objectives
{
	public class ObjectiveDescriptionLibrary : ScriptableObject, IService
	{
		[Serializable]
		private class Description
		{
			[SerializeField] public string objective;
			[SerializeField] public bool singleRun;
			[SerializeField] public SerializedString text;
		}

		[SerializeField] private Description[] descriptions;

		public StringItem GetObjectiveDescription(Objective objective)
		{
			return GetObjectiveDescription(objective.TypeIdentifier, objective.IsSingleRunObjective);
		}

		public StringItem GetObjectiveDescription(string identifier, bool isSingleRun)
		{
			foreach (var description in descriptions)
			{
				if (description.objective == identifier && description.singleRun == isSingleRun)
				{
					return description.text;
				}
			}
			return null;
		}
	}

	public class ObjectiveDescriptionLibraryFactory : ResourceServiceFactory<ObjectiveDescriptionLibrary>
	{
		protected override string AssetPath { get { return "ObjectiveDescriptionLibrary"; } }
	}
}
