/*
 * Builds a runtime graph of maze segments from serialized data, each node linked to children by
 * connection uid and remembering the distance where it starts. Obstacles are listed lazily per
 * node so they can be limited and numbered by component type; open exits can be linked later, and
 * the graph can be walked for all nodes or for the average length covered by one theme. Dispose
 * tears the tree down recursively and leaves its nodes unusable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MazeRuntime
{
	public class RuntimeSegmentData : System.Collections.IEnumerable, IEnumerable<KeyValuePair<string, RuntimeSegmentData>>
	{
		private List<MazeEngine.SerializedObstacleData> _obstacles;

		private Dictionary<string, RuntimeSegmentData> connections = new Dictionary<string, RuntimeSegmentData>();

		private Dictionary<string, string> connectionToPathId = new Dictionary<string, string>();

		/// <summary>
		/// Scratch list for SetLimit, so obstacles are removed after the loop instead of while
		/// enumerating.
		/// </summary>
		private List<MazeEngine.SerializedObstacleData> _del = new List<MazeEngine.SerializedObstacleData>();

		/// <summary>
		/// Scratch visited list for LengthOf, cleared on each call.
		/// </summary>
		private List<RuntimeSegmentData> _visited = new List<RuntimeSegmentData>();

		public int Id
		{
			get;
			set;
		}

		public string HazardName
		{
			get;
			private set;
		}

		public float EntryDistance
		{
			get;
			set;
		}

		public MazeTheme Theme
		{
			get;
			private set;
		}

		public float Difficulty
		{
			get;
			private set;
		}

		public GameObject Prefab
		{
			get
			{
				return serializedData.prefab;
			}
		}

		public IEnumerable<MazeEngine.SerializedObstacleData> Obstacles
		{
			get
			{
				if (_obstacles == null)
				{
					// In play mode every obstacle is cloned; outside it the list holds the
					// serialized entries themselves.
					if (Application.isPlaying)
					{
						_obstacles = new List<MazeEngine.SerializedObstacleData>();
						foreach (MazeEngine.SerializedObstacleData obstacle in serializedData.obstacles)
						{
							_obstacles.Add(obstacle.Clone());
						}
					}
					else
					{
						_obstacles = new List<MazeEngine.SerializedObstacleData>(serializedData.obstacles);
					}
				}
				return _obstacles;
			}
		}

		public MazeEngine.SerializedSegmentData serializedData
		{
			get;
			private set;
		}

		public RuntimeSegmentData(MazeEngine.SerializedSegmentData root, MazeTheme theme, float difficulty, string hazardName, float startDistance)
		{
			Theme = theme;
			Difficulty = difficulty;
			serializedData = root;
			EntryDistance = startDistance;
			try
			{
				// Children start where this segment ends; if the length can't be read, an error is
				// logged and children get this segment's own start distance.
				startDistance += root.GetLength();
			}
			catch
			{
				Debug.LogError("error getting length in hazard " + hazardName);
			}
			HazardName = hazardName;
			using (IEnumerator<MazeEngine.SerializedSegmentConnection> enumerator = ((IEnumerable<MazeEngine.SerializedSegmentConnection>)root.connections).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MazeEngine.SerializedSegmentConnection current = enumerator.Current;
					// A null node marks an open exit kept for later linking; a repeated connection
					// uid throws from Dictionary.Add.
					if (current.node == null)
					{
						connections.Add(current.connectionUid, null);
					}
					else
					{
						connections.Add(current.connectionUid, new RuntimeSegmentData(current.node, theme, difficulty, hazardName, startDistance));
					}
					connectionToPathId.Add(current.connectionUid, current.pathUid);
				}
			}
		}

		public void Dispose()
		{
			foreach (KeyValuePair<string, RuntimeSegmentData> connection in connections)
			{
				if (connection.Value != null)
				{
					connection.Value.Dispose();
				}
			}
			connections.Clear();
			connections = null;
			connectionToPathId.Clear();
			connectionToPathId = null;
			_del.Clear();
			_del.TrimExcess();
			_del = null;
			if (_obstacles != null)
			{
				_obstacles.Clear();
				_obstacles.TrimExcess();
			}
			_obstacles = null;
			_visited.Clear();
			_visited.TrimExcess();
			_visited = null;
			serializedData = null;
		}

		public void SetLimit(Type type, int limit, System.Random rnd, int obid)
		{
			_del.Clear();
			int num = 0;
			foreach (MazeEngine.SerializedObstacleData item in Obstacles)
			{
				// Matches obstacles whose prefab has a component of the given type anywhere below
				// it, inactive ones included.
				if (!(item.Prefab == null) && item.Prefab.GetComponentInChildren(type, true) != null)
				{
					num++;
					// The first limit matches are numbered from obid and the rest dropped: limit
					// 2, obid 10 and four matches number two as 10 and 11 and remove the other
					// two.
					if (num > limit)
					{
						_del.Add(item);
					}
					else
					{
						item.ObstacleSpecificIdentifier = obid + num - 1;
					}
				}
			}
			foreach (MazeEngine.SerializedObstacleData item2 in _del)
			{
				_obstacles.Remove(item2);
			}
		}

		public int CountObstacles(Type type)
		{
			int num = 0;
			foreach (MazeEngine.SerializedObstacleData item in Obstacles)
			{
				if (!(item.Prefab == null) && item.Prefab.GetComponentInChildren(type, true) != null)
				{
					num++;
				}
			}
			return num;
		}

		public IEnumerable<MazeEngine.SerializedObstacleData> EnumerateObstacles(Type type)
		{
			foreach (MazeEngine.SerializedObstacleData obstacle in Obstacles)
			{
				if (!(obstacle.Prefab == null) && obstacle.Prefab.GetComponentInChildren(type, true) != null)
				{
					yield return obstacle;
				}
			}
		}

		public IEnumerator<KeyValuePair<string, RuntimeSegmentData>> GetEnumerator()
		{
			foreach (KeyValuePair<string, RuntimeSegmentData> kvp in connections)
			{
				if (kvp.Value != null)
				{
					// Yields only linked exits, keyed by path uid rather than connection uid, so
					// two exits on one path give the same key twice.
					yield return new KeyValuePair<string, RuntimeSegmentData>(connectionToPathId[kvp.Key], kvp.Value);
				}
			}
		}

		public IEnumerable<string> GetUnconnectedUIDs()
		{
			foreach (KeyValuePair<string, RuntimeSegmentData> kvp in connections)
			{
				if (kvp.Value == null)
				{
					yield return kvp.Key;
				}
			}
		}

		public void ConnectSegmentToExit(string exitID, RuntimeSegmentData segment)
		{
			// Overwrites or adds without checking, unlike TrySetUID; path uids exist only for ids
			// read at construction.
			connections[exitID] = segment;
		}

		public string GetPathUID(string uid)
		{
			return connectionToPathId[uid];
		}

		public float LengthOf(MazeTheme theme)
		{
			_visited.Clear();
			return GetLengthRecursive(this, theme, _visited);
		}

		public void GetAllNodes(List<RuntimeSegmentData> allNodes)
		{
			// Nodes already collected are skipped, so shared or cyclic links are visited once.
			if (!allNodes.Contains(this))
			{
				allNodes.Add(this);
				foreach (KeyValuePair<string, RuntimeSegmentData> connection in connections)
				{
					if (connection.Value != null)
					{
						connection.Value.GetAllNodes(allNodes);
					}
				}
			}
		}

		public bool TrySetUID(string uid, RuntimeSegmentData node)
		{
			using (Dictionary<string, RuntimeSegmentData>.Enumerator enumerator = connections.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, RuntimeSegmentData> current = enumerator.Current;
					if (current.Key == uid)
					{
						if (current.Value != null)
						{
							Debug.LogError(Prefab.name + "> Replacing UID " + uid + ": connection was already linked to " + current.Value.Prefab.name);
						}
						// Returning right after the write means the changed dictionary's
						// enumerator is never advanced again.
						connections[uid] = node;
						return true;
					}
				}
			}
			return false;
		}

		private float GetLengthRecursive(RuntimeSegmentData seg, MazeTheme theme, List<RuntimeSegmentData> visited)
		{
			// A node already seen counts as zero, which ends cycles and counts a shared node only
			// on the first route reaching it.
			if (visited.Contains(seg))
			{
				return 0f;
			}
			visited.Add(seg);
			float num = 0f;
			float num2 = 0f;
			foreach (KeyValuePair<string, RuntimeSegmentData> connection in seg.connections)
			{
				if (connection.Value != null)
				{
					// An edge adds its entry-distance gap only if the parent has the theme, and
					// child totals are averaged: a themed node at 0 with leaf children at 30 and
					// 50 gives (30 + 50) / 2 = 40.
					float num3 = ((seg.Theme != theme) ? 0f : (connection.Value.EntryDistance - seg.EntryDistance));
					num += num3 + GetLengthRecursive(connection.Value, theme, visited);
					num2 += 1f;
				}
			}
			if (num2 == 0f)
			{
				// A node with no linked children adds nothing.
				return 0f;
			}
			return num / num2;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
