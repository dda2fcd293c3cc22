/*
 * Describes one maze segment as an asset: its prefab by resource name, bounds, spawn point, one
 * connection per prefab exit, and the obstacles placed on it. Create and ReplacePrefab fill it
 * from a Segment component, and the length and distance queries reload the prefab to measure the
 * paths its connections name. Connections point at child segments, forming the tree walked by
 * EnumerateSegments, GetLengthRecursive and TreeDrawer.
 */
using System;
using System.Collections.Generic;
using MazeRuntime;
using SLinq;
using ToolBag;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MazeEngine
{
	public class SerializedSegmentData : ScriptableObject, TreeDrawer<SerializedSegmentData>.TreeNode
	{
		private int _prefab;
		
		[SerializeField] private string _prefabName;

		[SerializeField] private Bounds _bounds;

		[SerializeField] private SegmentSpawnData _spawnData;

		[SerializeField]	private SerializedSegmentConnection[] _connections;

		[SerializeField] private List<SerializedObstacleData> _obstacles = new List<SerializedObstacleData>();

		private SerializedSegmentData() { }

		IEnumerable<TreeDrawer<SerializedSegmentData>.TreeNodeConnection> TreeDrawer<SerializedSegmentData>.TreeNode.connections { get { return _connections; } }
		
		/// <summary>
		/// Only the name is stored, and every get calls Resources.Load with it; a name with no
		/// matching resource yields null.
		/// </summary>
		public GameObject prefab
		{
			get
			{
				return LoadSegmentPrefab();
			}

			private set
			{
				_prefabName = value.name;
			}
		}

		public string prefabName
		{
			get
			{
				return _prefabName;
			}
			set
			{
				_prefabName = value;
			}
		}
		
		public Bounds bounds
		{
			get
			{
				return _bounds;
			}
			set
			{
				_bounds = value;
			}
		}

		public SegmentSpawnData spawnData
		{
			get
			{
				return _spawnData;
			}

			private set
			{
				_spawnData = value;
			}
		}
		
		public List<SerializedObstacleData> obstacles
		{
			get
			{
				// A null serialized list yields a fresh empty list, so this getter never returns
				// null.
				return _obstacles ?? new List<SerializedObstacleData>();
			}
		}

		private GameObject LoadSegmentPrefab()
		{
			return Resources.Load<GameObject>(prefabName);
		}

		private void LoadObstaclePrefabs()
		{
			foreach (var o in _obstacles)
			{
				var startTime = Time.realtimeSinceStartup;
				Resources.Load<GameObject>(o.PrefabName);
				var deltaTime = Time.realtimeSinceStartup - startTime;
				if (deltaTime >= 0.03f)
				{
				}
			}
		}

		/// <summary>
		/// Loads the segment prefab and each obstacle prefab through Resources without keeping
		/// references to them.
		/// </summary>
		public void PreLoad()
		{
			LoadSegmentPrefab();
			LoadObstaclePrefabs();
		}
		
		public void AddObstacle( SerializedObstacleData obstacle )
		{
			_obstacles.Add( obstacle );
			AssignObstacleIDs();
		}

		public void RemoveObstacle( SerializedObstacleData obstacle )
		{
			_obstacles.Remove( obstacle );
			AssignObstacleIDs();
		}

		public void ClearAllObstacles()
		{
			_obstacles.Clear();
		}

		public void AssignObstacleIDs()
		{
			int nextId = 0;
			foreach( SerializedObstacleData obstacle in obstacles )
			{
				// IDs follow list order from 0, so removing the second of three obstacles changes
				// the third one's Id from 2 to 1.
				obstacle.Id = nextId++;
			}
		}

		public void GetDistances(Vector3 localPosition, out float toStart, out float toEnd)
		{
			// Both values stay infinite when no connection names a path on the segment.
			toStart = float.PositiveInfinity;
			toEnd = float.PositiveInfinity;

			var segment = prefab.GetComponent<Segment>();
			foreach (var conn in connections)
			{
				var path = segment.GetPathById(conn.pathUid);
				if (path == null)
					continue;

				// Keeps the nearest path start and the nearest path end across all connection
				// paths.
				toStart = Mathf.Min(toStart, Vector3.Distance(localPosition, path.curve.origin));
				toEnd = Mathf.Min(toEnd, Vector3.Distance(localPosition, path.curve.destination));
			}
		}

		public float GetLength()
		{
			float length = 0;
			
			var segment = prefab.GetComponent<Segment>();
			foreach (var conn in connections)
			{
				var path = segment.GetPathById(conn.pathUid);
				if (path == null)
					continue;

				// The result is the longest connection path, not a sum.
				length = Mathf.Max(length, path.length);
			}
			return length;
		}

		public float GetLengthRecursive()
		{
			float length = 0;
			if (prefab == null)
			{
				return 0;
			}
			var segment = prefab.GetComponent<Segment>();
			foreach (var conn in connections)
			{
				var path = segment.GetPathById(conn.pathUid);
				if (path == null)
					continue;
				
				var pathLength = path.length;
				var connectionlength = conn.node == null ? 0 : conn.node.GetLengthRecursive();

				length +=  pathLength + connectionlength;
			}

			// Averages path length plus subtree length over the connections: paths of 10 and 20
			// with subtrees of 5 and 0 give (15 + 20) / 2 = 17.5. A connection whose path is
			// missing adds nothing but still counts in the divisor.
			return connections.Length == 0 ? 0 : length / connections.Length;
		}

		public IEnumerable<SerializedSegmentData> EnumerateSegments()
		{
			// Pre-order and depth-first: this segment first, then each child's subtree in
			// connection order, skipping empty connections.
			yield return this;

			foreach (var conn in connections)
			{
				if (conn != null && conn.node != null)
				{
					foreach (var d in conn.node.EnumerateSegments())
					{
						yield return d;
					}
				}
			}
		}
		
		public SerializedSegmentConnection[] connections
		{
			get
			{
				return _connections ?? new SerializedSegmentConnection[0];
			}

			private set
			{
				_connections = new List<SerializedSegmentConnection>(value).ToArray();
			}
		}

		public void ReplacePrefab(GameObject prefab)
		{
			var segment = prefab.GetComponent<Segment>();

			this.prefab = prefab;
			// The prefab name and bounds are set before the try block, so they stay changed if the
			// rest throws.
			bounds = segment.Bounds;
			
			try {
				var connectionList = new List<SerializedSegmentConnection>();
				foreach(var exit in segment.Exits) 
				{
					connectionList.Add(new SerializedSegmentConnection(exit.uid));
				}
				connections = connectionList.ToArray();
				// Falls back to the start of the main path when there is no default spawn
				// location; the point is stored relative to the segment's transform.
				var spawnLocation = segment.DefaultSpawnLocation == null ? segment.PathContainer.mainPath.GetPosition(0) : segment.DefaultSpawnLocation.position;
				spawnData = new SegmentSpawnData(segment.Trans.InverseTransformPoint(spawnLocation));
			} catch {
				// Any failure while reading exits or the spawn point is replaced by this exception
				// naming the prefab, and the original exception is dropped.
				throw new Exception("Missing curves in prefab: " + prefab.name);
			}
		}

		public static SerializedSegmentData Create(Segment segment)
		{
			var instance = CreateInstance<SerializedSegmentData>();
			instance.prefab = segment.gameObject;
			instance.bounds = segment.Bounds;

			try {
				var connectionList = new List<SerializedSegmentConnection>();
				foreach(var exit in segment.Exits) 
				{
					connectionList.Add(new SerializedSegmentConnection(exit.uid));
				}
				instance.connections = connectionList.ToArray();
				var spawnLocation = segment.DefaultSpawnLocation == null ? segment.PathContainer.mainPath.GetPosition(0) : segment.DefaultSpawnLocation.position;
				instance.spawnData = new SegmentSpawnData(segment.Trans.InverseTransformPoint(spawnLocation));
			} catch {
				throw new Exception("Missing curves in prefab: " + segment.gameObject.name);
			}

			return instance;
		}

		public void SortObstacles()
		{
			// Sorts largest first by bounding volume; IDs are not reassigned.
			_obstacles =  _obstacles.OrderByDescending(o => CalculateVolume(o.Prefab)).ToList();
		}

		private float CalculateVolume(GameObject prefab)
		{
			Bounds? bounds = null;
			foreach (MeshRenderer m in prefab.GetComponentsInChildren<MeshRenderer>(true))
			{
				if (bounds == null)
				{
					bounds = m.bounds;
				}
				else
				{
					var encapsulated = bounds.Value;
					encapsulated.Encapsulate(m.bounds);
					bounds = encapsulated;
				}
			}
			
			// Returns the volume of the box enclosing every MeshRenderer's world-space bounds,
			// inactive renderers included, or 0 when there are none.
			return bounds == null ? 0.0f : bounds.Value.size.x * bounds.Value.size.y * bounds.Value.size.z;
		}
	}
}
