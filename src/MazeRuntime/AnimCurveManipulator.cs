/*
 * Stretches an animation curve in time so that it spans the given length, keeping its values.
 */
using UnityEngine;

namespace MazeRuntime
{
	public static class AnimCurveManipulator
	{
		public static AnimationCurve StretchAnimCurve(AnimationCurve curve, float length)
		{
			Keyframe[] keys = curve.keys;
			float start = keys[0].time;
			float span = keys[keys.Length - 1].time - start;
			float scale = span > 0f ? length / span : 1f;
			var stretched = new Keyframe[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				stretched[i] = new Keyframe(start + (keys[i].time - start) * scale, keys[i].value, keys[i].inTangent / scale, keys[i].outTangent / scale);
			}
			return new AnimationCurve(stretched);
		}
	}
}
