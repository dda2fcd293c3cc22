/*
 * Tracks where the runner sits in the maze: current segment, path inside it, time along that path
 * and an integer lane. Lane turns ids into sideways offsets two units apart and finds the lane
 * nearest a world point. MazeView samples the path at the stored time to build a Position frame,
 * and keeps a set of context objects that block lane switching.
 */
using System;
using System.Collections.Generic;
using MazeRuntime;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeMovement
{
	public struct Lane
	{
		public const float LANE_SIZE = 2f;

		public readonly int id;

		public float Offset
		{
			get
			{
				// Lane 0 lies on the path; lane -1 is two units to its left and lane 1 two units
				// to its right.
				return 2f * (float)id;
			}
		}

		public Lane(int id)
		{
			this.id = id;
		}

		public Lane MoveCenter(LaneRange range)
		{
			// Ignores the current id; integer division truncates toward zero, so range -1..2 and
			// range -2..1 both give lane 0.
			return new Lane((range.max + range.min) / 2);
		}

		public Lane MoveRight(LaneRange range, int amount = 1)
		{
			// Clamped to range.max, so lane 1 moved right by 2 in range -1..1 stays at 1.
			return new Lane(Mathf.Min(id + amount, range.max));
		}

		public Lane MoveLeft(LaneRange range, int amount = 1)
		{
			return new Lane(Mathf.Max(id - amount, range.min));
		}

		public override string ToString()
		{
			return "LaneID: " + id;
		}

		public static Lane CalculateNewLane(Vector3 position, MazeView view)
		{
			float distance;
			return CalculateNewLane(position, view, out distance);
		}

		public static Lane CalculateNewLane(Vector3 position, MazeView view, out float distance)
		{
			Vector3 position2 = view.Data.position;
			Vector3 right = view.Data.right;
			LaneRange laneRange = view.CurrentSegment.LaneRange;
			return CalculateNewLane(position, position2, right, laneRange, out distance);
		}

		public static Lane CalculateNewLane(Vector3 position, Segment segment, SegmentPath path, out float distance)
		{
			// Samples the path at the time nearest the point and takes up crossed with the path
			// direction as the right vector.
			float time = path.GetTime(position);
			Vector3 position2 = path.GetPosition(time);
			Vector3 right = Vector3.Cross(Vector3.up, path.GetDirection(time));
			LaneRange laneRange = segment.LaneRange;
			return CalculateNewLane(position, position2, right, laneRange, out distance);
		}

		/// <summary>
		/// Checks every lane centre from min to max and keeps the closest; the strict comparison
		/// keeps the lower id on ties, and an empty range returns lane 0 with infinite distance.
		/// </summary>
		public static Lane CalculateNewLane(Vector3 position, Vector3 center, Vector3 right, LaneRange laneRange, out float distance)
		{
			distance = float.PositiveInfinity;
			int num = 0;
			for (int i = laneRange.min; i <= laneRange.max; i++)
			{
				Vector3 vector = center + right * i * 2f;
				float magnitude = (vector - position).magnitude;
				if (magnitude < distance)
				{
					distance = magnitude;
					num = i;
				}
			}
			return new Lane(num);
		}
	}

	public class MazeView : PositionProvider
	{
		private Segment _segment;

		[SerializeField]
		private RunnerConfiguration configuration;

		private Vector3 pos;

		private Vector3 fwd;

		private Vector3 rgt;

		private Vector3 off;

		public Action<int> onLaneSwitched = delegate {};

		/// <summary>
		/// Blockers form a set, so blocking twice with the same context needs only one release.
		/// </summary>
		private HashSet<object> laneSwitchBlockers = new HashSet<object>();

		public Segment CurrentSegment
		{
			get
			{
				return _segment;
			}
			set
			{
				// The path is reset to the segment's main path on every assignment, even when the
				// segment is unchanged.
				if (value != null)
				{
					CurrentPath = value.PathContainer.mainPath;
				}
				else
				{
					CurrentPath = null;
				}
				// The entered-segment event carries both old and new segment, so it is raised
				// before _segment is overwritten.
				if (value != _segment)
				{
					ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new RunnerEnteredSegmentEvent(this, _segment, value));
					_segment = value;
				}
			}
		}

		public float CurrentPathTime
		{
			get;
			set;
		}

		public bool AllowedToSwitchLane
		{
			get
			{
				return laneSwitchBlockers.Count == 0;
			}
		}

		public SegmentPath CurrentPath
		{
			get;
			set;
		}

		public bool InCorner
		{
			get;
			set;
		}

		public Lane CurrentLane
		{
			get;
			set;
		}

		public float RoadWidth
		{
			get
			{
				return 2f * (float)CurrentSegment.LaneRange.width;
			}
		}

		public override Position Data
		{
			get
			{
				// Without a path the last sampled position and direction are reused; before any
				// path both are zero, so right and lane offset are zero too.
				if (CurrentPath != null)
				{
					pos = CurrentPath.GetPosition(CurrentPathTime);
					fwd = CurrentPath.GetDirection(CurrentPathTime);
				}
				rgt = Vector3.Cross(Vector3.up, fwd);
				off = rgt * CurrentLane.Offset;
				return new Position(pos, fwd, rgt, off);
			}
		}

		public void BlockLaneSwitching(object context)
		{
			laneSwitchBlockers.Add(context);
		}

		public void ReleaseLaneSwitchingBlock(object context)
		{
			laneSwitchBlockers.Remove(context);
		}
	}
}
