/*
 * Sorts the device into a tier by core count and RAM in MB. Meeting either limit is enough, so
 * low-end devices also count as mid-range.
 */
using UnityEngine;

namespace GalvaVik
{
	public static class LowEndDetection
	{
		public static bool IsLowEnd {
			get {
				bool result = false;
				result |= SystemInfo.processorCount <= 2;
				result |= SystemInfo.systemMemorySize <= 768;
				return result;
			}
		}

		public static bool IsMidRange {
			get {
				bool result = false;
				result |= SystemInfo.processorCount <= 4;
				result |= SystemInfo.systemMemorySize <= 1300;
				return result;
			}
		}

		/// <summary>
		/// This is true only with more than 4 cores and more than 1300 MB.
		/// </summary>
		public static bool IsHighEnd {
			get { return !IsLowEnd && !IsMidRange; }
		}
	}
}
