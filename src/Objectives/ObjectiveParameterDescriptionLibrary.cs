/*
 * The names of the parameters objectives are given, such as the kind of obstacle to run over or
 * slide under. Loaded from Resources.
 */
using System;
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Objectives
{
	public class ObjectiveParameterDescriptionLibrary : ScriptableObject, IService
	{
		[Serializable]
		private class ObstacleDescription
		{
			[SerializeField] public DetectableObstacle.Type obstacle;
			[SerializeField] public SerializedString name;
		}

		[SerializeField] private ObstacleDescription[] obstacles;

		public StringItem GetObstacleDescription(DetectableObstacle.Type obstacleType)
		{
			foreach (var description in obstacles)
			{
				if (description.obstacle == obstacleType)
				{
					return description.name;
				}
			}
			return null;
		}
	}

	public class ObjectiveParameterDescriptionLibraryFactory : ResourceServiceFactory<ObjectiveParameterDescriptionLibrary>
	{
		protected override string AssetPath { get { return "ObjectiveParameterDescriptionLibrary"; } }
	}
}
