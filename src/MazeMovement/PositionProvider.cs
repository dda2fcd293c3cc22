/*
 * Defines the frame movement code reads from a position provider: an origin, forward and right
 * axes, and a lane offset the point transforms ignore.
 */
using MazeRuntime;
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeMovement
{
	public abstract class PositionProvider : MonoBehaviour
	{
		public struct Position
		{
			public readonly Vector3 position;

			public readonly Vector3 forward;

			public readonly Vector3 right;

			public readonly Vector3 laneOffset;

			public Position(Vector3 position, Vector3 forward, Vector3 right, Vector3 laneOffset)
			{
				this.position = position;
				this.forward = forward;
				this.right = right;
				this.laneOffset = laneOffset;
			}

			public Vector3 TransformPoint(Vector3 point)
			{
				// Up is forward crossed with right; forward +z and right +x give +y, so local
				// point (1,2,3) from origin (10,0,0) maps to (11,2,3).
				Vector3 vector = Vector3.Cross(forward, right);
				return position + right * point.x + vector * point.y + forward * point.z;
			}

			public Vector3 InverseTransformPoint(Vector3 point)
			{
				Vector3 vector = Vector3.Cross(forward, right);
				Vector3 vector2 = point - position;
				return new Vector3(Vector3.Dot(vector2, right), Vector3.Dot(vector2, vector), Vector3.Dot(vector2, forward));
			}
		}

		public abstract Position Data { get; }
	}
}
