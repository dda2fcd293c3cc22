/*
 * When the object starts, plays the death animation that matches the cause of death recorded by a
 * RunnerDeathInformation on this object or its children, chosen from an inspector table of reason
 * and clip-name pairs.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;

namespace MazeRunner
{
	public class RunnerDeathAnimator : MonoBehaviour
	{
		#region Nested types

		[Serializable]
		private class DeathAnimationInfo
		{
			#region Variables
			[SerializeField]
			private DamageReason reason;

			[SerializeField]
			private string animationName;
			#endregion

			#region Public methods
			public DamageReason Reason { get { return reason; } }
			public string AnimationName { get { return animationName; } }
			#endregion
		}
		#endregion

		#region Variables
		[SerializeField]
		[FormerlySerializedAs("animation")]
		private Animation animationComponent = null;

		[SerializeField]
		private DeathAnimationInfo[] animations = null;

		private DamageReason reason;
		#endregion

		#region Unity methods
		protected void Start()
		{
			StartAppropriateAnimation();
		}
		#endregion

		#region Private methods
		private void StartAppropriateAnimation()
		{
			RunnerDeathInformation deathInfo = GetComponentInChildren<RunnerDeathInformation>();
			reason = deathInfo.CauseOfDeath;

			string animToPlay = FindAnimation(reason);
			// A reason with no table entry only logs an error, and no clip is played.
			if (animToPlay == null)
			{
				Debug.LogError("[RunnerDeathAnimator] No animation for death-reason: " + reason.ToString() + " defined!");
			}
			else
			{
				animationComponent.Play(animToPlay);
				animationComponent[animToPlay].weight = 1.0f;
				// Sampling applies the clip's pose at once rather than waiting for the next
				// animation update.
				animationComponent.Sample();
			}
		}

		private string FindAnimation(DamageReason reason)
		{
			// Linear search: if a reason appears more than once, the first entry wins.
			foreach (DeathAnimationInfo animInfo in animations)
			{
				if (animInfo.Reason == reason)
				{
					return animInfo.AnimationName;
				}
			}

			return null;
		}
		#endregion
	}
}
