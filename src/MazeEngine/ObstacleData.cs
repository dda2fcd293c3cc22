/*
 * One obstacle placed in a segment: its serialized entry, the behaviour data its behaviours share,
 * the parts to reset on a respawn, and where it lies along the segment's closest path.
 */
using System.Collections.Generic;
using MazeRuntime;
using UnityEngine;

namespace MazeEngine
{
	public class ObstacleData
	{
		public readonly Segment segment;
		public readonly SerializedObstacleData serializedData;
		public readonly ObstacleBehaviourData data;
		public readonly IEnumerable<IObstacleResettable> resettables;
		public readonly SegmentPath connectedPath;
		public readonly float curveTime;

		public ObstacleData(Segment segment, GameObject obstacle, SerializedObstacleData serializedData)
		{
			this.segment = segment;
			this.serializedData = serializedData;
			data = serializedData.behaviourData;
			foreach (var behaviour in obstacle.GetComponentsInChildren<ObstacleBehaviour>(true))
			{
				behaviour.data = data;
			}
			resettables = obstacle.GetComponentsInChildren<IObstacleResettable>(true);
			var position = obstacle.transform.position;
			connectedPath = segment.GetClosestPath(position);
			curveTime = connectedPath.GetTime(position);
		}
	}
}
