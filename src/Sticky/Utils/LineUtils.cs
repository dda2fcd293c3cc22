/*
 * A straight line segment from an origin to a destination, with its direction, length and centre.
 */
using UnityEngine;

namespace Sticky.Utils
{
	public static class LineUtils
	{
		public struct Line
		{
			public Vector3 origin;
			public Vector3 destination;

			public Line(Vector3 origin, Vector3 destination)
			{
				this.origin = origin;
				this.destination = destination;
			}

			public Vector3 GetDirection()
			{
				return (destination - origin).normalized;
			}

			public float GetLength()
			{
				return Vector3.Distance(origin, destination);
			}

			public Vector3 GetCenter()
			{
				return (origin + destination) * 0.5f;
			}
		}
	}
}
