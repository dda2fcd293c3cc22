/*
 * Extension queries over a level: length from the hazards' average lengths, duration, and obstacle
 * counts or lists read from the runtime tree. The tree-based queries only read FirstSegment and
 * never build it, so they return 0, an empty list or a length-only duration until the tree exists.
 */
using System;
using System.Collections.Generic;
using MazeRunner;
using MazeRuntime;
using UnityEngine;

namespace MazeEngine
{
	public static class EndingLevelUtils
	{
		public static float GetLength(this EndingLevel level)
		{
			float length = 0;
			if (level.hazardNodes != null)
			{
				foreach(var node in level.hazardNodes)
				{
					length += node.hazardHandle.AverageLength;
				}
			}
			return length;
		}

		public static float GetDuration(this EndingLevel level, float averageMoveSpeed, float averageFloodsSpeed)
		{
			float duration = 0.0f;
			var totalLength = level.GetLength();
			if (level.FirstSegment != null)
			{
				var floodsLength = level.FirstSegment.LengthOf(MazeTheme.DUNES);
				totalLength -= floodsLength;
				// Dune length is timed at the flood speed and the rest at the move speed: a total
				// of 100, dunes of 20 and speeds of 10 and 5 give 80/10 + 20/5 = 12.
				duration = totalLength / averageMoveSpeed + floodsLength / averageFloodsSpeed;}
			else
			{
				// Without a runtime tree, the whole length is timed at the move speed.
				duration = totalLength / averageMoveSpeed;
			}

			return duration;
		}

		public static int GetRuntimeCount(this EndingLevel level, Type type)
		{
			if (level.FirstSegment == null)
			{
				return 0;
			}
			var list = new List<RuntimeSegmentData>();
			level.FirstSegment.GetAllNodes(list);
			var count = 0;
			foreach (var segment in list)
			{
				count += segment.CountObstacles(type);
			}
			return count;
		}

		public static List<SerializedObstacleData> GetAllObstacles<T>(this EndingLevel level)
		{
			return GetAllObstacles(level, typeof(T));
		}
		
		public static List<SerializedObstacleData> GetAllObstacles(this EndingLevel level, Type type)
		{
			var list = new List<SerializedObstacleData>();
			if (level.FirstSegment == null)
			{
				return list;
			}
			var nodes = new List<RuntimeSegmentData>();
			level.FirstSegment.GetAllNodes(nodes);
			foreach (var node in nodes)
			{
				list.AddRange(node.EnumerateObstacles(type));
			}

			return list;
		}
		
		public static bool ContainsTheme(this EndingLevel level, MazeTheme theme)
		{
			for (int i = 0, n = level.hazardNodes.Count; i < n; ++i)
			{
				var handle = level.hazardNodes[i].hazardHandle;
				// A hazard matches if the theme is either its entry theme or its exit theme.
				if (handle.entryTheme == theme || handle.exitTheme == theme)
				{
					return true;
				}
			}

			return false;
		}
	}
}
