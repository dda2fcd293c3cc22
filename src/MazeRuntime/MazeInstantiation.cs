/*
 * Turns a runtime segment tree into placed segment GameObjects. BuildAsync instantiates a node and
 * registers it in whichever maps are supplied. It then yields the segment and recurses depth-first
 * into the node's children, each child snapped to the end of the parent's matching exit. Build
 * runs that enumeration to completion and returns the first segment, the subtree root. Obstacle
 * creation is wrapped in actions that run at once without a command queue, or are queued for the
 * caller to run.
 */
using System;
using System.Collections.Generic;
using MazeEngine;
using UnityEngine;

namespace MazeRuntime
{
	public static class MazeInstantiation
	{
		/// <summary>
		/// No angle or obstacle maps and no queue, so obstacles spawn immediately; depth 10000
		/// limits only trees deeper than that.
		/// </summary>
		public static Segment Build(RuntimeSegmentData n, Dictionary<Segment, RuntimeSegmentData> segmentToRuntime, ILevel level)
		{
			return Build(n, 10000, null, segmentToRuntime, null, null, level, null);
		}

		public static Segment Build(RuntimeSegmentData node, int depth, SegmentPath parent, Dictionary<Segment, RuntimeSegmentData> segmentToRuntime, Dictionary<SegmentPath, float> segmentPathToAngle, Dictionary<Segment, List<GameObject>> segmentToObstacles, ILevel level, Queue<Action> commandQueue)
		{
			IEnumerable<Segment> segments = BuildAsync(node, depth, parent, segmentToRuntime, segmentPathToAngle, segmentToObstacles, level, commandQueue);
			Segment segment = null;
			foreach (Segment item in segments)
			{
				if (segment == null)
				{
					segment = item;
				}
			}
			return segment;
		}

		/// <summary>
		/// depth counts remaining levels: depth 0 builds just this node, depth 1 builds it and its
		/// children, and a negative depth builds nothing. Nothing is instantiated until the result
		/// is enumerated.
		/// </summary>
		public static IEnumerable<Segment> BuildAsync(RuntimeSegmentData node, int depth, SegmentPath parent, Dictionary<Segment, RuntimeSegmentData> segmentToRuntime, Dictionary<SegmentPath, float> segmentPathToAngle, Dictionary<Segment, List<GameObject>> segmentToObstacles, ILevel level, Queue<Action> commandQueue)
		{
			if (depth < 0)
			{
				yield break;
			}
			depth--;
			Segment segment = BuildSegment(node, parent, segmentToRuntime, segmentPathToAngle);
			BuildObstacles(node, segment, segmentToObstacles, level, commandQueue);
			yield return segment;
			foreach (KeyValuePair<string, RuntimeSegmentData> kvp in node)
			{
				// The child's key names the parent exit it attaches to.
				SegmentPath p = segment.GetPathById(kvp.Key);
				IEnumerable<Segment> segments = BuildAsync(kvp.Value, depth, p, segmentToRuntime, segmentPathToAngle, segmentToObstacles, level, commandQueue);
				foreach (Segment item in segments)
				{
					yield return item;
				}
			}
		}

		private static Segment BuildSegment(RuntimeSegmentData node, SegmentPath parent, Dictionary<Segment, RuntimeSegmentData> segmentToRuntime, Dictionary<SegmentPath, float> segmentPathToAngle)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(node.Prefab);
			Segment component = gameObject.GetComponent<Segment>();
			component.EntryDistance = node.EntryDistance;
			component.Theme = node.Theme;
			component.Difficulty = node.Difficulty;
			component.RuntimeHazardIdentifier = node.HazardName;
			component.RuntimeNodeIdentifier = node.Id;
			if (segmentPathToAngle != null)
			{
				foreach (SegmentPath exit in component.Exits)
				{
					AddAngle(exit, segmentPathToAngle);
				}
			}
			component.SpawnData = node.serializedData.spawnData;
			component.RuntimeID = node.Id;
			if (segmentToRuntime != null)
			{
				segmentToRuntime.Add(component, node);
			}
			// A child is placed at its parent exit's end point, faces that exit's end direction,
			// and becomes the exit's connected segment. A segment without a parent sits at the
			// origin facing forward.
			if (parent != null)
			{
				component.Position = parent.endPoint;
				component.Direction = parent.endDirection;
				parent.connectedSegment = component;
			}
			else
			{
				component.Position = Vector3.zero;
				component.Direction = Vector3.forward;
			}
			return component;
		}

		private static void AddAngle(SegmentPath p, Dictionary<SegmentPath, float> segmentPathToAngle)
		{
			// A straight path gives 0 and a right-angle turn 90; Dictionary.Add throws if a path
			// is added twice.
			segmentPathToAngle.Add(p, Vector3.Angle(p.beginDirection, p.endDirection));
		}

		private static void BuildObstacles(RuntimeSegmentData node, Segment segment, Dictionary<Segment, List<GameObject>> segmentToObstacles, ILevel level, Queue<Action> commandQueue)
		{
			if (segmentToObstacles != null)
			{
				segmentToObstacles.Add(segment, new List<GameObject>());
			}
			if (node.Obstacles == null)
			{
				return;
			}
			// Pending spawns from earlier segments run before this node's are queued, so queued
			// spawns never span more than one segment.
			if (commandQueue != null)
			{
				while (commandQueue.Count > 0)
				{
					commandQueue.Dequeue()();
				}
			}
			foreach (SerializedObstacleData item in node.Obstacles)
			{
				// A per-iteration local, so each closure captures its own obstacle.
				SerializedObstacleData obstacleData = item;
				Action action = delegate
				{
					if (!(obstacleData.Prefab == null))
					{
						GameObject gameObject = null;
						gameObject = UnityEngine.Object.Instantiate<GameObject>(obstacleData.Prefab);
						if (segmentToObstacles != null)
						{
							// If the segment's entry is gone when a queued spawn runs, the
							// obstacle is still created but not listed.
							if (segmentToObstacles.ContainsKey(segment))
							{
								segmentToObstacles[segment].Add(gameObject);
							}
							else
							{
								Debug.Log("Missing segment: " + ((segment == null) ? "null" : segment.name));
							}
						}
						if (gameObject == null)
						{
							Debug.LogError("Invalid obstacleprefab in node: " + node.Prefab.name);
						}
						gameObject.AddComponent<RuntimeObstacleData>().SetData(segment.RuntimeID, obstacleData.Id, level, obstacleData.ObstacleSpecificIdentifier);
						gameObject.transform.parent = segment.transform;
						gameObject.transform.localPosition = obstacleData.Position;
						gameObject.transform.localRotation = obstacleData.Rotation;
						// Adding 1e-6 per axis keeps an authored zero scale from being exactly
						// zero.
						gameObject.transform.localScale = obstacleData.Scale + new Vector3(1E-06f, 1E-06f, 1E-06f);
						segment.ObstacleManager.RegisterObstacle(new ObstacleData(segment, gameObject, obstacleData));
					}
				};
				if (commandQueue != null)
				{
					commandQueue.Enqueue(action);
				}
				else
				{
					action();
				}
			}
		}
	}
}
