/*
 * An obstacle behaviour timed to the runner. Once the runner is no more than triggerTime seconds
 * away it fires OnPlayerInRange with the part of triggerTime still left. A behaviour lasting some
 * seconds is meant to end as the runner arrives, so CalculateBehaviourProgress tells how far into it
 * to start when less time is left than it lasts. OnDone stops it until the obstacle is reset.
 * Listeners hear when it activates and when it is done.
 */
using System;
using UnityEngine;

namespace MazeEngine
{
	public abstract class PlayerTimedBehaviour : ObstacleBehaviour
	{
		[SerializeField]
		private float defaultTriggerTime = 1f;

		private bool triggered;

		public event Action onActivate = delegate { };
		public event Action onDone = delegate { };

		protected abstract void OnPlayerInRange(float remainingETAFrac);

		protected override void RegisterDataDependencies()
		{
			RegisterDependency("triggerTime", defaultTriggerTime);
		}

		protected override void OnReset()
		{
			StopAllCoroutines();
			triggered = false;
			enabled = true;
		}

		protected void Update()
		{
			if (triggered || data == null)
			{
				return;
			}
			float triggerTime = GetDependencyData<float>("triggerTime");
			if (data.PlayerTimeDistance <= triggerTime)
			{
				triggered = true;
				onActivate();
				OnPlayerInRange(triggerTime > 0f ? Mathf.Max(0f, data.PlayerTimeDistance) / triggerTime : 0f);
			}
		}

		protected float CalculateBehaviourProgress(float remainingETAFrac, float duration)
		{
			if (duration <= 0f)
			{
				return 1f;
			}
			float remaining = remainingETAFrac * GetDependencyData<float>("triggerTime");
			return Mathf.Clamp01(1f - remaining / duration);
		}

		protected void OnDone()
		{
			enabled = false;
			onDone();
		}
	}
}
