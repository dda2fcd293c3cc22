/*
 * Vector helpers: a vector flattened onto the ground plane, the signed angle between two vectors
 * around an axis, and the midpoint of two points.
 */
using UnityEngine;

namespace Sticky.Utils
{
	public static partial class Math
	{
		public static Vector3 FlattenY(Vector3 vector)
		{
			return new Vector3(vector.x, 0f, vector.z);
		}

		// Positive when turning from 'from' to 'to' goes clockwise seen along the axis, as Unity's
		// rotations around it go.
		public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
		{
			float angle = Vector3.Angle(from, to);
			return Vector3.Dot(axis, Vector3.Cross(from, to)) < 0f ? -angle : angle;
		}

		public static Vector3 Average(Vector3 a, Vector3 b)
		{
			return (a + b) * 0.5f;
		}
	}
}
