/*
 * Turns a level's hazard nodes into one linked runtime segment tree. Each hazard is converted with
 * a start time equal to the summed average lengths before it. Its segments then receive IDs in a
 * block per hazard, and every still-unconnected exit is wired to the first segment recorded for
 * another hazard.
 */
using System;
using System.Collections.Generic;
using MazeRunner;
using MazeRuntime;
using UnityEngine;

namespace MazeEngine
{
	public static class EndingLevelConversion
	{
		public static RuntimeSegmentData ConvertToRuntimeSegment(this EndingLevel l, ref RuntimeSegmentData firstSegment)
		{	
			// The caller's field caches the tree, so nothing is rebuilt once it is set; with no
			// hazard nodes it stays null.
			if (firstSegment != null)
			{
				return firstSegment;
			}
			
			var resultDictionary = new Dictionary<LevelHazardNode, List<RuntimeSegmentData>>();
			var hazardNodes = l.hazardNodes;
			
			var allRuntimeSegments = new List<RuntimeSegmentData>();
			
			float t = 0.0f;
			
			foreach (var node in l.hazardNodes)
			{
				var root = Hazard.ConvertWithTime(node.hazardHandle.Hazard, t);
				var runtimeSegmentList = new List<RuntimeSegmentData>();
				root.GetAllNodes(runtimeSegmentList);
				allRuntimeSegments.AddRange(runtimeSegmentList);
				if (firstSegment == null)
				{
					firstSegment = root;
				}

				resultDictionary.Add(node, runtimeSegmentList);
				// Start times accumulate: average lengths 12 and 8 give hazards starting at 0, 12
				// and 20.
				t += node.hazardHandle.AverageLength;
			}
			
			int hazardIndex = 0;
			foreach (var pair in resultDictionary)
			{
				hazardIndex++;
				int stepIndex = 0;
				foreach (var segment in pair.Value)
				{
					// hazardIndex is incremented first, so the first hazard's segments get 10000,
					// 10001 and so on, and the second hazard's get 20000 onward.
					segment.Id = hazardIndex * 10000 + stepIndex;
					stepIndex++;
				}
				LinkExternalConnections(pair.Key, pair.Value, hazardNodes, resultDictionary);
			}

			return firstSegment;
		}

		private static void LinkExternalConnections(LevelHazardNode node, List<RuntimeSegmentData> segments, IList<LevelHazardNode> nodes, Dictionary<LevelHazardNode, List<RuntimeSegmentData>> segmentsPerHazard)
		{
			foreach (var segment in segments)
			{
				// Iterates a copy so that linking inside the loop cannot change the collection
				// being enumerated.
				var uids = new List<string>(segment.GetUnconnectedUIDs());
				foreach (var uid in uids)
				{
					LinkSpecificExternalConnection(segment, uid, nodes.IndexOf(node), nodes, segmentsPerHazard);
				}
			}
		}

		private static void LinkSpecificExternalConnection(RuntimeSegmentData segment, string uid, int index, IList<LevelHazardNode> nodes, Dictionary<LevelHazardNode, List<RuntimeSegmentData>> segmentsPerHazard)
		{
			int linkedHazardIndex = index + 1;
			
			foreach (var connection in nodes[index].connections)
			{
				if (connection.uid == uid)
				{
					// Exits default to the next hazard. A matching connection entry jumps relative
					// to this hazard, clamped at 0, and the last match wins; for example, index 2
					// with a jump of -5 links to hazard 0.
					linkedHazardIndex = Mathf.Max(0, index + connection.connectionJump);
				}
			}
			
			// Exits of the final hazard with no override point past the list and stay unconnected.
			if (linkedHazardIndex >= nodes.Count)
			{
				return;
			}
			
			var nextHazard = nodes[linkedHazardIndex];
			var linkedHazard = segmentsPerHazard[nextHazard][0];

			segment.TrySetUID(uid, linkedHazard);
		}
	}
}
