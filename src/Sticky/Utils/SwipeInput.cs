/*
 * Tuning of swipe input: how far a press must travel to count as a swipe, a fixed physical
 * distance given in pixels of the current screen.
 */
using UnityEngine;

namespace Sticky.Utils
{
	public static class SwipeInput
	{
		private const float MINIMUM_INCHES_FOR_SWIPE = 0.1f;

		public static float minimumPixelsForSwipe
		{
			get { return Screen.dpi * MINIMUM_INCHES_FOR_SWIPE; }
		}
	}
}
