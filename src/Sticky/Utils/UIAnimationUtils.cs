/*
 * Curves for UI animations. Jordle pops from 0 past 1, dips back below it and settles at 1: a
 * cosine wobble whose swing shrinks with the square of the time left.
 */
using System;

namespace Sticky.Utils
{
	public static class UIAnimationUtils
	{
		public static float Jordle(float t)
		{
			return 1f - (1f - t) * (1f - t) * MathF.Cos(t * 3f * MathF.PI);
		}
	}
}
