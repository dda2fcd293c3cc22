/*
 * Plays the legacy Animation on the same object whenever the object is enabled, optionally after a
 * delay. Disabling stops the animation and cancels the pending delayed start.
 */
using System.Collections;
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
	public class PlayAnimationOnEnable : MonoBehaviour
	{
		protected void Awake()
		{
			this.animationComponent = base.GetComponent<Animation>();
		}

		protected void OnEnable()
		{
			if (this.delay > 0f)
			{
				// Play, Sample and Stop apply the first frame's pose at once, so the object holds
				// its start pose during the delay instead of showing its previous state.
				this.animationComponent.Play();
				this.animationComponent.Sample();
				this.animationComponent.Stop();
				base.StartCoroutine("DelayedPlay");
			}
			else
			{
				this.animationComponent.Play();
			}
		}

		protected void OnDisable()
		{
			this.animationComponent.Stop();
			base.StopCoroutine("DelayedPlay");
		}

		private IEnumerator DelayedPlay()
		{
			Timer t = new Timer(this.delay);
			while (t)
			{
				yield return null;
			}
			this.animationComponent.Play();
			yield break;
		}

		[SerializeField]
		private float delay;

		private Animation animationComponent;
	}
}
