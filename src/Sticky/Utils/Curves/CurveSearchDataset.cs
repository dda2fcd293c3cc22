/*
 * The answer of a nearest-point search on a curve: the curve parameter found, the point on the
 * curve there and its distance to what was searched for.
 */
using UnityEngine;

namespace Sticky.Utils.Curves
{
	public struct CurveSearchDataset
	{
		public readonly float curveTime;
		public readonly Vector3 curvePosition;
		public readonly float distance;

		public CurveSearchDataset(float curveTime, Vector3 curvePosition, float distance)
		{
			this.curveTime = curveTime;
			this.curvePosition = curvePosition;
			this.distance = distance;
		}
	}
}
