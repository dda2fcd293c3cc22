/*
 * Describes a 3D curve that runs from an origin to a destination and has a known length. Callers
 * can sample a point or a derivative at a parameter, reparameterize it, search for the nearest
 * point to a point or a line, bound it in a box and draw it as gizmos.
 */
using UnityEngine;

namespace Sticky.Utils.Curves
{
	public interface ICurve 
	{
		#region Properties
		
		Vector3 origin { get; }
		Vector3 destination { get; }
		float length { get; }
		
		#endregion

		#region Methods

		Vector3 Evaluate (float time);
		Vector3 Derivative (float time);
		float Reparameterize (float time, int iterations);
		CurveSearchDataset ClosestPointOnCurve (Vector3 point, int iterations);
		CurveSearchDataset ClosestPointOnCurve (LineUtils.Line line, int iterations);
		Bounds Boundingbox (int iterations);
		/// <summary>
		/// The colour is optional and defaults to null, so callers may leave it out.
		/// </summary>
		void DrawGizmos (int density, Color? color = null);
		
		#endregion
	}
}
