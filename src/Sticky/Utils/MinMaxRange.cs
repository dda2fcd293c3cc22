/*
 * A range from Min to Max set in the inspector, where [MinMaxRange] gives the slider's limits.
 */
using System;
using UnityEngine;

namespace Sticky.Utils
{
	[Serializable]
	public struct MinMaxRange
	{
		public float Min;
		public float Max;
	}

	public class MinMaxRangeAttribute : PropertyAttribute
	{
		public MinMaxRangeAttribute(float minLimit, float maxLimit, bool showValues)
		{
		}
	}
}
