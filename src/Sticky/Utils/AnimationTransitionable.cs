/*
 * Plays the named intro or outro clip of this object's Animation as its transition, which lasts
 * until the clip stops or the transition is skipped. AllowConsecutivePlays lets the clip play again
 * when the next flow state shows the same prefab.
 */
using System.Collections;
using UnityEngine;

namespace Sticky.Utils
{
	public class AnimationTransitionable : MonoBehaviour, ITransitionable
	{
		[SerializeField]
		private string introClip;

		[SerializeField]
		private string outroClip;

		[SerializeField]
		private bool allowConsecutivePlays;

		public string Name { get { return name; } }

		public bool AllowConsecutivePlays { get { return allowConsecutivePlays; } }

		public IEnumerator GetIntroRoutine(ITransitionHandle handle)
		{
			return PlayRoutine(introClip, handle);
		}

		public IEnumerator GetOutroRoutine(ITransitionHandle handle)
		{
			return PlayRoutine(outroClip, handle);
		}

		private IEnumerator PlayRoutine(string clip, ITransitionHandle handle)
		{
			var animation = GetComponent<Animation>();
			if (!animation.Play(clip))
				yield break;
			while (animation.IsPlaying(clip) && !handle.IsSkipped)
				yield return null;
		}
	}
}
