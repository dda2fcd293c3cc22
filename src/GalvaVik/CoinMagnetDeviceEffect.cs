/*
 * Drives the glow of a coin-magnet device. Activate and Deactivate set a target, and Update eases
 * a blend toward it and multiplies the blend by a pulse that feeds the device shader and the
 * glow's alpha and scale. Active reports the requested state, not a finished blend.
 */
using UnityEngine;

namespace GalvaVik
{
	public class CoinMagnetDeviceEffect : MonoBehaviour
	{
		[SerializeField]
		private float blendSpeed = 1f;
		[SerializeField]
		private float minPulse = .9f;
		[SerializeField]
		private float maxPulse = 1.1f;
		[SerializeField]
		private float pulseSpeed = 1f;

		[SerializeField]
		private Renderer deviceRenderer;

		[SerializeField]
		private Renderer glowRenderer;
		private Transform glowTransform;

		private bool active;
		public bool Active { get { return active; } }

		private float targetBlend;
		private float blend;
		private float pulse;
		
		public void Activate()
		{
			targetBlend = 1;
			active = true;
		}

		public void Deactivate()
		{
			targetBlend = 0;
			active = false;
		}

		protected void Awake()
		{
			if (glowRenderer != null)
			{
				glowTransform = glowRenderer.transform;
			}
		}

		protected void Update()
		{
			float previousBlend = blend;
			// With blendSpeed 1, a full fade from 0 to 1 takes one second of game time.
			blend = Mathf.MoveTowards(blend, targetBlend, blendSpeed * Time.deltaTime);
			// Checking the previous blend as well lets the frame where the blend reaches 0 still
			// write that zero to the materials.
			if (blend > float.Epsilon || previousBlend > float.Epsilon)
			{
				// Triangle wave: at pulseSpeed 1 and time 0.5, |1 - 0.5| = 0.5 gives a pulse of
				// 1.0 between 0.9 and 1.1, repeating every two seconds.
				pulse = Mathf.Lerp(minPulse, maxPulse, Mathf.Abs(1 - (Time.time * pulseSpeed % 2)));
				
				if (deviceRenderer != null)
				{
					deviceRenderer.material.SetFloat("_Blend", blend * pulse);
				}

				if (glowTransform != null)
				{
					glowTransform.localScale = Vector3.one * pulse;
				}

				if (glowRenderer != null)
				{
					glowRenderer.material.color = glowRenderer.material.color.SetAlpha(blend * pulse);
					glowRenderer.material.SetFloat("_MinShadowItensity", blend);
				}
			}
		}
	}
}
