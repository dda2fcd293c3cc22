/*
 * Each late frame, writes into the obstacles ahead of the player the time needed to reach them,
 * with and without sprint. The walk starts on the player's current path and follows every exit of
 * each next segment, up to obstacleDepth levels.
 */
using MazeEngine;
using UnityEngine;

namespace MazeRuntime
{
	public class RuntimePlayerDataInjector
	{
		private MazeConfiguration configuration;

		private MazeUpdater maze;

		public RuntimePlayerDataInjector(MazeConfiguration configuration, MazeUpdater maze)
		{
			this.configuration = configuration;
			this.maze = maze;
		}

		public void LateUpdate()
		{
			if (!(maze.CurrentPlayerSegment == null) && maze.CurrentPlayerPath != null)
			{
				UpdateObstacles(maze.CurrentPlayerSegment, maze.CurrentPlayerPath, maze.CurrentPlayerTime * maze.CurrentPlayerPath.length, 0f, configuration.obstacleDepth);
			}
		}

		private void UpdateObstacles(Segment segment, SegmentPath currentPath, float startDistance, float totalDistance, int depth)
		{
			if (depth < 0 || segment == null)
			{
				return;
			}
			depth--;
			foreach (ObstacleData obstacle in segment.ObstacleManager.obstacles)
			{
				// The obstacle at 0.5 on a 20-unit path, with the player 4 units in and no earlier
				// distance, is 6 units away: 1 second at speed 6.
				obstacle.data.PlayerTimeDistance = (obstacle.curveTime * currentPath.length - startDistance + totalDistance) / maze.CurrentPlayerSpeed;
				obstacle.data.PlayerTimeDistanceWithoutSprint = (obstacle.curveTime * currentPath.length - startDistance + totalDistance) / maze.CurrentPlayerSpeedWithoutSprint;
			}
			if (currentPath != null && currentPath.connectedSegment != null)
			{
				foreach (SegmentPath exit in currentPath.connectedSegment.Exits)
				{
					UpdateObstacles(currentPath.connectedSegment, exit, 0f, totalDistance + (currentPath.length - startDistance), depth);
				}
			}
		}
	}
}
