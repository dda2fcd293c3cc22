/*
 * Builds segment GameObjects from a level's runtime segment tree and keeps the tree a fixed depth
 * ahead of the player. Building fills three shared maps through MazeInstantiation: segment to
 * runtime node, segment to obstacle objects, and exit path to bend angle. Queued obstacle spawns
 * are drained in time slices while loading, or one per frame in Update. MoveToSegment destroys
 * segments behind the new root, grows the tree one level at its open ends over several frames, and
 * recomputes which segments are active. Initialize or InitializeAsync must run before the other
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MazeEngine;
using Sticky.Utils;
using UnityEngine;

namespace MazeRuntime
{
	public class MazeCreator
	{
		/// <summary>
		/// A pending request to build one runtime node onto an open exit path, collected by
		/// AddOneLevelAtEnd and built by HandleQueueRoutine.
		/// </summary>
		private struct CreateOrder
		{
			public readonly RuntimeSegmentData node;

			public readonly SegmentPath path;

			public CreateOrder(RuntimeSegmentData node, SegmentPath path)
			{
				this.node = node;
				this.path = path;
			}
		}

		public const float TARGET_LOADING_FPS = 5f;

		private readonly CoroutineService coroutineService;

		private readonly MazeConfiguration configuration;

		private ILevel currentLevel;

		private Segment rootSegment;

		/// <summary>
		/// Runtime node each live segment was built from; it is also the membership test for
		/// IsPartOfMaze and the source of child nodes when growing the tree.
		/// </summary>
		private Dictionary<Segment, RuntimeSegmentData> segmentToRuntime = new Dictionary<Segment, RuntimeSegmentData>();

		private Dictionary<Segment, List<GameObject>> segmentToObstacles = new Dictionary<Segment, List<GameObject>>();

		/// <summary>
		/// Bend in degrees of each exit path, between its begin and end directions, summed down the
		/// tree by CalculateVisibility.
		/// </summary>
		private Dictionary<SegmentPath, float> segmentPathToAngle = new Dictionary<SegmentPath, float>();

		private Queue<Action> obstacleQueue = new Queue<Action>();

		public Segment RootSegment
		{
			get
			{
				return rootSegment;
			}
		}

		public ILevel CurrentLevel
		{
			get
			{
				return currentLevel;
			}
		}

		public IEnumerable<GameObject> AllObstacles
		{
			get
			{
				foreach (KeyValuePair<Segment, List<GameObject>> kvp in segmentToObstacles)
				{
					foreach (GameObject obstacle in kvp.Value)
					{
						yield return obstacle;
					}
				}
			}
		}

		public MazeCreator(CoroutineService coroutineService, MazeConfiguration configuration)
		{
			this.coroutineService = coroutineService;
			this.configuration = configuration;
		}

		/// <summary>
		/// The build runs as a coroutine in this object's context, so Destroy's StopContext cancels
		/// it; onInitialized fires only after obstacles are spawned and visibility is set.
		/// </summary>
		public YieldInstruction InitializeAsync(ILevel level, Action onInitialized)
		{
			currentLevel = level;
			coroutineService.StartContext(this);
			return coroutineService.StartCoroutine(BuildAsyncRoutine(level, onInitialized), this);
		}

		public void Initialize(ILevel level)
		{
			currentLevel = level;
			coroutineService.StartContext(this);
			Build(level);
		}

		public Segment FindSegment(SerializedSegmentData serializedSegment)
		{
			foreach (KeyValuePair<Segment, RuntimeSegmentData> item in segmentToRuntime)
			{
				if (item.Value.serializedData == serializedSegment)
				{
					return item.Key;
				}
			}
			return null;
		}

		public bool IsPartOfMaze(Segment segment)
		{
			return segmentToRuntime.ContainsKey(segment);
		}

		/// <summary>
		/// Order matters: segments from the old root down to, but not including, segment are
		/// destroyed first. The level is then moved in its tree, and one new level of open exits
		/// below cullFrom is collected and built one per frame; if there are none, visibility is
		/// simply recomputed. rootSegment is updated last, so the removal still starts from the
		/// previous root.
		/// </summary>
		public void MoveToSegment(Segment segment, Segment cullFrom)
		{
			if (segment == null)
			{
				return;
			}
			Queue<CreateOrder> queue = new Queue<CreateOrder>();
			RemoveAllNodesBefore(rootSegment, segment);
			CurrentLevel.MoveInTree(segmentToRuntime[segment]);
			AddOneLevelAtEnd(cullFrom, 0, queue);
			if (queue.Count > 0)
			{
				coroutineService.StartCoroutine(HandleQueueRoutine(queue, segment, cullFrom), this);
			}
			else
			{
				CalculateVisibility(segment, cullFrom, 0f);
			}
			rootSegment = segment;
		}

		/// <summary>
		/// At most one queued obstacle spawns per frame; with 4 queued they appear over 4 frames.
		/// </summary>
		public void Update()
		{
			int count = obstacleQueue.Count;
			int maxPerFrame = 1;
			int i = 0;
			while (i < Mathf.Min(maxPerFrame, count))
			{
				obstacleQueue.Dequeue()();
				i++;
			}
		}

		/// <summary>
		/// Recomputes visibility from the root, then fills every open exit within segmentDepth
		/// levels of it.
		/// </summary>
		public void AddMissingSegments()
		{
			CalculateVisibility(RootSegment, RootSegment, 0f);
			EnforceTreeDepth(RootSegment, RootSegment, 0, configuration.segmentDepth);
		}

		public void SetAllSegmentsVisible()
		{
			SetSegmentsVisibleRecursive(RootSegment);
		}

		public void ResetObstacles()
		{
			ResetObstaclesRecursive(RootSegment);
		}

		public void RemoveObstaclesForSegment(Segment s)
		{
			foreach (GameObject item in segmentToObstacles[s])
			{
				UnityEngine.Object.Destroy(item);
			}
		}

		public void DisableMaze()
		{
			foreach (Segment key in segmentToRuntime.Keys)
			{
				key.gameObject.SetActive(false);
			}
		}

		public void EnableMaze()
		{
			SetSegmentsVisibleRecursive(rootSegment);
		}

		/// <summary>
		/// Coroutines are stopped before segments are destroyed, so no build step writes into the
		/// maps while they are being cleared.
		/// </summary>
		public void Destroy()
		{
			if (currentLevel != null)
			{
				currentLevel.Dispose();
			}
			coroutineService.StopContext(this);
			DestroySegments(rootSegment);
			obstacleQueue.Clear();
			obstacleQueue.TrimExcess();
			segmentToRuntime.Clear();
			segmentPathToAngle.Clear();
			foreach (KeyValuePair<Segment, List<GameObject>> item in segmentToObstacles)
			{
				item.Value.Clear();
				item.Value.TrimExcess();
			}
			segmentToObstacles.Clear();
			rootSegment = null;
		}

		/// <summary>
		/// Every node within segmentDepth levels is instantiated in this call, but obstacle spawns
		/// go through obstacleQueue, so the last ones may wait for Update.
		/// </summary>
		private void Build(ILevel level)
		{
			segmentToRuntime = new Dictionary<Segment, RuntimeSegmentData>();
			segmentPathToAngle = new Dictionary<SegmentPath, float>();
			RuntimeSegmentData root = currentLevel.InitializeRuntimeSegmentTree(configuration);
			rootSegment = MazeInstantiation.Build(root, configuration.segmentDepth, null, segmentToRuntime, segmentPathToAngle, segmentToObstacles, currentLevel, obstacleQueue);
			CalculateVisibility(rootSegment, rootSegment, 0f);
		}

		/// <summary>
		/// Segments arrive one at a time, and the first one is the root. After each segment, queued
		/// obstacle spawns run until 0.2 s of real time has passed; the routine then yields a frame
		/// and restarts the clock.
		/// </summary>
		private IEnumerator BuildAsyncRoutine(ILevel level, Action onFinished)
		{
			yield return level.PreLoadAsync();
			RuntimeSegmentData root = currentLevel.InitializeRuntimeSegmentTree(configuration);
			segmentToRuntime = new Dictionary<Segment, RuntimeSegmentData>();
			segmentPathToAngle = new Dictionary<SegmentPath, float>();
			rootSegment = null;
			float startTime = Time.realtimeSinceStartup;
			IEnumerable<Segment> segments = MazeInstantiation.BuildAsync(root, configuration.segmentDepth, null, segmentToRuntime, segmentPathToAngle, segmentToObstacles, currentLevel, obstacleQueue);
			foreach (Segment segment in segments)
			{
				if (rootSegment == null)
				{
					rootSegment = segment;
				}
				while (obstacleQueue.Count > 0)
				{
					obstacleQueue.Dequeue()();
					if (Time.realtimeSinceStartup - startTime > 0.2f)
					{
						yield return null;
						startTime = Time.realtimeSinceStartup;
					}
				}
			}
			CalculateVisibility(rootSegment, rootSegment, 0f);
			onFinished();
		}

		/// <summary>
		/// Depth counts from 1 at the start segment. At the first segment that has any unconnected
		/// exit, the routine enqueues the children of those exits and stops there; otherwise it
		/// recurses through the connected exits. Nothing deeper than segmentDepth is visited.
		/// </summary>
		private void AddOneLevelAtEnd(Segment segment, int currentDepth, Queue<CreateOrder> orders)
		{
			currentDepth++;
			if (currentDepth > configuration.segmentDepth)
			{
				return;
			}
			bool hasOpenPath = false;
			foreach (KeyValuePair<string, RuntimeSegmentData> item in segmentToRuntime[segment])
			{
				SegmentPath pathById = segment.GetPathById(item.Key);
				if (pathById == null)
				{
					Debug.Log(segment.name + " error!", segment.gameObject);
				}
				if (pathById.connectedSegment == null)
				{
					if (item.Value != null)
					{
						orders.Enqueue(new CreateOrder(item.Value, pathById));
					}
					hasOpenPath = true;
				}
			}
			if (hasOpenPath)
			{
				return;
			}
			foreach (SegmentPath exit in segment.Exits)
			{
				if (exit.connectedSegment != null)
				{
					AddOneLevelAtEnd(exit.connectedSegment, currentDepth, orders);
				}
			}
		}

		/// <summary>
		/// Unlike AddOneLevelAtEnd, this fills every open exit at every depth below targetDepth in
		/// one pass. Build with depth 0 creates exactly one node per gap.
		/// </summary>
		private void EnforceTreeDepth(Segment segment, Segment cullFrom, int currentDepth, int targetDepth)
		{
			if (currentDepth >= targetDepth)
			{
				return;
			}
			foreach (KeyValuePair<string, RuntimeSegmentData> item in segmentToRuntime[segment])
			{
				SegmentPath pathById = segment.GetPathById(item.Key);
				if (pathById == null)
				{
					Debug.Log(segment.name + " error!", segment.gameObject);
				}
				if (pathById.connectedSegment == null && item.Value != null)
				{
					MazeInstantiation.Build(item.Value, 0, pathById, segmentToRuntime, segmentPathToAngle, segmentToObstacles, CurrentLevel, obstacleQueue);
					CalculateVisibility(segment, cullFrom, 0f);
				}
			}
			foreach (SegmentPath exit in segment.Exits)
			{
				if (exit.connectedSegment != null)
				{
					EnforceTreeDepth(exit.connectedSegment, cullFrom, currentDepth + 1, targetDepth);
				}
			}
		}

		private void SetSegmentsVisibleRecursive(Segment segment)
		{
			segment.gameObject.SetActive(true);
			foreach (SegmentPath exit in segment.Exits)
			{
				if (exit.connectedSegment != null)
				{
					SetSegmentsVisibleRecursive(exit.connectedSegment);
				}
			}
		}

		/// <summary>
		/// Builds one node per frame and recomputes visibility after each, so new segments are
		/// shown or hidden at once.
		/// </summary>
		private IEnumerator HandleQueueRoutine(Queue<CreateOrder> queue, Segment segment, Segment cullFrom)
		{
			while (queue.Count > 0)
			{
				CreateOrder o = queue.Dequeue();
				MazeInstantiation.Build(o.node, 0, o.path, segmentToRuntime, segmentPathToAngle, segmentToObstacles, CurrentLevel, obstacleQueue);
				CalculateVisibility(segment, cullFrom, 0f);
				yield return null;
			}
		}

		/// <summary>
		/// Segments above cullFrom keep their active state. At cullFrom the angle sum restarts at
		/// 0, and each descendant stays active only while the summed bends stay within cullAngle.
		/// Example: with cullAngle 300 and exits bending 90, 120 and 100 degrees, the sums are 0,
		/// 90, 210 and 310, so the fourth segment is hidden.
		/// </summary>
		private void CalculateVisibility(Segment segment, Segment cullFrom, float angle)
		{
			if (segment == cullFrom)
			{
				angle = 0f;
				cullFrom = null;
			}
			float absAngle = Mathf.Abs(angle);
			if (cullFrom == null)
			{
				segment.gameObject.SetActive(absAngle <= configuration.cullAngle);
			}
			foreach (SegmentPath exit in segment.Exits)
			{
				if (exit.connectedSegment != null)
				{
					CalculateVisibility(exit.connectedSegment, cullFrom, angle + Mathf.Abs(segmentPathToAngle[exit]));
				}
			}
		}

		private void ResetObstaclesRecursive(Segment segment)
		{
			segment.ObstacleManager.ResetObstacles();
			foreach (SegmentPath exit in segment.Exits)
			{
				if (exit.connectedSegment != null)
				{
					ResetObstaclesRecursive(exit.connectedSegment);
				}
			}
		}

		private void DestroySegments(Segment s)
		{
			if (!(s == null))
			{
				foreach (SegmentPath exit in s.Exits)
				{
					DestroySegments(exit.connectedSegment);
				}
				UnityEngine.Object.Destroy(s.gameObject);
			}
		}

		/// <summary>
		/// Post-order removal of current and everything reachable from it, stopping at before, so
		/// before's subtree survives; each destroyed segment also loses its map entries.
		/// </summary>
		private void RemoveAllNodesBefore(Segment current, Segment before)
		{
			if (current == null || current == before)
			{
				return;
			}
			foreach (SegmentPath exit in current.Exits)
			{
				RemoveAllNodesBefore(exit.connectedSegment, before);
			}
			segmentToRuntime.Remove(current);
			segmentToObstacles.Remove(current);
			foreach (SegmentPath exit2 in current.Exits)
			{
				segmentPathToAngle.Remove(exit2);
			}
			UnityEngine.Object.Destroy(current.gameObject);
		}
	}
}
