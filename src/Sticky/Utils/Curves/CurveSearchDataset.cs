/*
 * The answer of a nearest-point search on a curve: the curve parameter found and the point on the
 * curve there.
 */
using UnityEngine;

namespace Sticky.Utils.Curves
{
	public struct CurveSearchDataset
	{
		public readonly float curveTime;
		public readonly Vector3 curvePosition;

		public CurveSearchDataset(float curveTime, Vector3 curvePosition)
		{
			this.curveTime = curveTime;
			this.curvePosition = curvePosition;
		}
	}
}
