/*
 * Counts obstacle detections that include SLIDE and whose obstacle types contain the configured
 * type, completing at Progress 1. The type is read from custom save data and defaults to CAR.
 */
using System;
using System.Linq;
using MazeRunner;

namespace Objectives
{
	public class SlideUnderObjective : Objective
	{
		private DetectableObstacle.Type objectType;

		protected override void TrackObjective ()
		{
			globalEvents.Subscribe<ObstacleDetectionEvent>(OnObstacleDetected, false);
			var type = SaveData.Custom.GetString("obstacle", DetectableObstacle.Type.CAR.ToString());
			// Only a string matching an enum member name is parsed. Otherwise objectType keeps its
			// current value.
			if (Enum.GetNames(typeof(DetectableObstacle.Type)).Contains(type))
			{
				objectType = (DetectableObstacle.Type)Enum.Parse(typeof (DetectableObstacle.Type), type);
			}
		}

		protected override void StopTracking ()
		{
			globalEvents.Unsubscribe<ObstacleDetectionEvent>(OnObstacleDetected);
		}

		private void OnObstacleDetected(ObstacleDetectionEvent obj)
		{
			if (obj.types.Contains(ObstacleDetectionService.DetectionType.SLIDE) 
				&& obj.obstacle.ObstacleTypes.Contains(objectType))
			{
				CurrentValue++;
				if (Progress >= 1)
				{
					Completed = true;
				}
			}
		}
	}
}
