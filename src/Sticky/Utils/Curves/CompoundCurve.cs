/*
 * A chain of cubic Bezier pieces sharing their end points: points 0-3 make the first piece, 3-6 the
 * second and so on. The parameter t runs from 0 to 1 over the whole chain, each piece taking an
 * equal share. Arc lengths come from a table sampled along the chain, which Reparameterize inverts
 * to turn a fraction of the length into t; nearest-point searches sample the chain and then narrow
 * the best span.
 */
using System;
using UnityEngine;

namespace Sticky.Utils.Curves
{
	/// <summary>
	/// Evaluate and Derivative both go through Locate, which turns the chain-wide t into the index
	/// of a piece's first point and a local u from 0 to 1. The arc-length table is built lazily
	/// from Evaluate the first time length, Reparameterize or ArcLength needs it. Both
	/// nearest-point searches share Closest and pass it only their own distance function.
	/// </summary>
	[Serializable]
	public class CompoundCurve : ICurve
	{
		/// <summary>
		/// Chords per piece, used for the arc-length table and for the coarse pass of the
		/// nearest-point search.
		/// </summary>
		private const int SAMPLES_PER_PIECE = 16;

		[SerializeField]
		private string _name;

		[SerializeField]
		private Vector3[] _points = new Vector3[0];

		/// <summary>
		/// Filled on the first read of ArcLengths and reused by every later read.
		/// </summary>
		[NonSerialized]
		private float[] arcLengths;

		public string name
		{
			get { return _name; }
		}

		public bool hasCurves
		{
			get { return _points != null && _points.Length >= 4; }
		}

		public Vector3 origin
		{
			get { return _points[0]; }
		}

		/// <summary>
		/// Only points up to index PieceCount * 3 count. With 7 points PieceCount is 2 and
		/// destination is point 6; an eighth point would be ignored.
		/// </summary>
		public Vector3 destination
		{
			get { return _points[PieceCount * 3]; }
		}

		/// <summary>
		/// This is a sum of straight chords, so it is never more than the true curve length.
		/// </summary>
		public float length
		{
			get { return ArcLengths[ArcLengths.Length - 1]; }
		}

		private int PieceCount
		{
			get { return (_points.Length - 1) / 3; }
		}

		private float[] ArcLengths
		{
			get
			{
				if (arcLengths == null)
				{
					// Entry i holds the length up to t = i / samples; entry 0 stays 0 from array
					// initialization.
					int samples = PieceCount * SAMPLES_PER_PIECE;
					arcLengths = new float[samples + 1];
					Vector3 previous = origin;
					for (int i = 1; i <= samples; i++)
					{
						Vector3 point = Evaluate((float)i / samples);
						arcLengths[i] = arcLengths[i - 1] + Vector3.Distance(previous, point);
						previous = point;
					}
				}
				return arcLengths;
			}
		}

		public Vector3 Evaluate(float time)
		{
			int piece;
			float u = Locate(time, out piece);
			float v = 1f - u;
			return v * v * v * _points[piece] + 3f * v * v * u * _points[piece + 1] + 3f * v * u * u * _points[piece + 2] + u * u * u * _points[piece + 3];
		}

		public Vector3 Derivative(float time)
		{
			int piece;
			float u = Locate(time, out piece);
			float v = 1f - u;
			Vector3 d = 3f * v * v * (_points[piece + 1] - _points[piece]) + 6f * v * u * (_points[piece + 2] - _points[piece + 1]) + 3f * u * u * (_points[piece + 3] - _points[piece + 2]);
			// u grows PieceCount times as fast as t, so the derivative in u is scaled by
			// PieceCount to give the derivative in t.
			return d * PieceCount;
		}

		/// <summary>
		/// Bisects t over the interpolated table, which never decreases, so 20 steps narrow t to an
		/// interval of 1/2^20. Passing 0.5 gives the t at half the length.
		/// </summary>
		public float Reparameterize(float time, int iterations = 20)
		{
			float target = Mathf.Clamp01(time) * length;
			float low = 0f;
			float high = 1f;
			for (int i = 0; i < iterations; i++)
			{
				float mid = (low + high) * 0.5f;
				if (ArcLength(mid) < target)
				{
					low = mid;
				}
				else
				{
					high = mid;
				}
			}
			return (low + high) * 0.5f;
		}

		public CurveSearchDataset ClosestPointOnCurve(Vector3 point, int iterations = 10)
		{
			return Closest(p => Vector3.Distance(p, point), iterations);
		}

		public CurveSearchDataset ClosestPointOnCurve(LineUtils.Line line, int iterations)
		{
			return Closest(p => Vector3.Distance(p, ClosestOnLine(line, p)), iterations);
		}

		public Bounds Boundingbox(int iterations)
		{
			var bounds = new Bounds(origin, Vector3.zero);
			for (int i = 1; i <= iterations; i++)
			{
				bounds.Encapsulate(new Bounds(Evaluate((float)i / iterations), Vector3.zero));
			}
			return bounds;
		}

		public void DrawGizmos(int density = 20, Color? color = null)
		{
			if (!hasCurves)
			{
				return;
			}
			var oldColor = Gizmos.color;
			Gizmos.color = color ?? oldColor;
			Vector3 previous = origin;
			for (int i = 1; i <= density; i++)
			{
				Vector3 point = Evaluate((float)i / density);
				Gizmos.DrawLine(previous, point);
				previous = point;
			}
			Gizmos.color = oldColor;
		}

		private float Locate(float time, out int piece)
		{
			// With 2 pieces, t = 0.6 scales to 1.2, giving index 1 (first point 3) and u = 0.2.
			// For t = 1 the index is capped to the last piece with u = 1, so it stays inside the
			// point array.
			float scaled = Mathf.Clamp01(time) * PieceCount;
			int index = Mathf.Min(Mathf.FloorToInt(scaled), PieceCount - 1);
			piece = index * 3;
			return scaled - index;
		}

		private float ArcLength(float time)
		{
			// Interpolates linearly between neighbouring entries. With 2 pieces the table has 33
			// entries, and t = 0.5 lands exactly on entry 16.
			float scaled = Mathf.Clamp01(time) * (ArcLengths.Length - 1);
			int index = Mathf.Min(Mathf.FloorToInt(scaled), ArcLengths.Length - 2);
			return Mathf.Lerp(ArcLengths[index], ArcLengths[index + 1], scaled - index);
		}

		private CurveSearchDataset Closest(Func<Vector3, float> distanceTo, int iterations)
		{
			int samples = PieceCount * SAMPLES_PER_PIECE;
			float step = 1f / samples;
			float best = 0f;
			float bestDistance = float.PositiveInfinity;
			for (int i = 0; i <= samples; i++)
			{
				float distance = distanceTo(Evaluate(i * step));
				if (distance < bestDistance)
				{
					bestDistance = distance;
					best = i * step;
				}
			}
			// Each pass halves the spacing and moves to a neighbour only if that neighbour is
			// strictly closer; when both neighbours are equally close, the earlier one wins. With
			// 2 pieces the spacing starts at 1/32 and after 10 passes is 1/32768.
			for (int i = 0; i < iterations; i++)
			{
				step *= 0.5f;
				float before = Mathf.Clamp01(best - step);
				float after = Mathf.Clamp01(best + step);
				float distanceBefore = distanceTo(Evaluate(before));
				float distanceAfter = distanceTo(Evaluate(after));
				if (distanceBefore < bestDistance && distanceBefore <= distanceAfter)
				{
					best = before;
					bestDistance = distanceBefore;
				}
				else if (distanceAfter < bestDistance)
				{
					best = after;
					bestDistance = distanceAfter;
				}
			}
			return new CurveSearchDataset(best, Evaluate(best));
		}

		private static Vector3 ClosestOnLine(LineUtils.Line line, Vector3 point)
		{
			Vector3 direction = line.GetDirection();
			// Clamping between 0 and GetLength keeps the result on the stretch that starts at
			// line.origin.
			float along = Mathf.Clamp(Vector3.Dot(point - line.origin, direction), 0f, line.GetLength());
			return line.origin + direction * along;
		}
	}
}
