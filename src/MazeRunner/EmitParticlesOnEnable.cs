/*
 * Plays the ParticleSystem on the same object whenever the object is enabled, either at once or
 * after a delay. On disable, it stops and clears the system and cancels any pending delayed start.
 */
using System.Collections;
using UnityEngine;
using Sticky.Utils;

namespace MazeRunner
{
	public class EmitParticlesOnEnable : MonoBehaviour
	{
		protected void Awake()
		{
			this.particles = base.GetComponent<ParticleSystem>();
		}

		protected void OnEnable()
		{
			if (this.delay > 0f)
			{
				// Started by name so that OnDisable can stop it by the same name; the two strings
				// must match the method name.
				base.StartCoroutine("DelayedEmit");
			}
			else
			{
				this.particles.Play();
			}
		}

		protected void OnDisable()
		{
			this.particles.Stop();
			this.particles.Clear();
			base.StopCoroutine("DelayedEmit");
		}

		private IEnumerator DelayedEmit()
		{
			Timer t = new Timer(this.delay);
			// Yields one frame at a time for as long as the timer converts to true, then plays.
			while (t)
			{
				yield return null;
			}
			this.particles.Play();
			yield break;
		}

		[SerializeField]
		private float delay;

		private ParticleSystem particles;
	}
}
