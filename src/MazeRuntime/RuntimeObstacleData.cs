/*
 * Put on every obstacle the maze spawns: which segment and placement it comes from, the level that
 * placed it, and the number a level gave it among obstacles of its kind.
 */
using MazeEngine;
using UnityEngine;

namespace MazeRuntime
{
	public class RuntimeObstacleData : MonoBehaviour
	{
		public int SegmentRuntimeID { get; private set; }
		public int ObstacleID { get; private set; }
		public ILevel Level { get; private set; }
		public int ObstacleSpecificIdentifier { get; private set; }

		public void SetData(int segmentRuntimeID, int obstacleID, ILevel level, int obstacleSpecificIdentifier)
		{
			SegmentRuntimeID = segmentRuntimeID;
			ObstacleID = obstacleID;
			Level = level;
			ObstacleSpecificIdentifier = obstacleSpecificIdentifier;
		}
	}
}
