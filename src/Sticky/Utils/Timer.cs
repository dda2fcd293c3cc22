/*
 * Measures a span of game time from its creation, or of unscaled time, which runs on while the game
 * is paused or slowed. It converts to true while running and to false once expired; one never
 * started counts as expired. Some files import Sticky.Utils.Timers, which holds nothing.
 */
using UnityEngine;

namespace Sticky.Utils
{
	public struct Timer
	{
		private readonly bool unscaled;
		private readonly float start;

		public Timer(float duration, bool unscaled = false)
		{
			this.duration = duration;
			this.unscaled = unscaled;
			start = Now;
		}

		public readonly float duration;

		public float time
		{
			get { return Now - start; }
		}

		public float remaining
		{
			get { return Mathf.Max(0f, duration - time); }
		}

		public float progress
		{
			get { return duration > 0f ? Mathf.Clamp01(time / duration) : 1f; }
		}

		public bool expired
		{
			get { return time >= duration; }
		}

		private float Now
		{
			get { return unscaled ? Time.unscaledTime : Time.time; }
		}

		public static implicit operator bool(Timer timer)
		{
			return !timer.expired;
		}
	}
}

namespace Sticky.Utils.Timers
{
}
