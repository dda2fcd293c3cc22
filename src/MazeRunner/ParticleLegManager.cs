/*
 * Keeps one particle system per surface tag, instantiated as children of this object from footstep
 * configs, and bursts the one matching a given tag.
 */
using System.Collections.Generic;
using Sticky.Utils;
using UnityEngine;

namespace MazeRunner
{
	public class ParticleLegManager : MonoBehaviour
	{
		private int emitAmount = 100;

		private Dictionary<string, ParticleSystem> allSystems = new Dictionary<string, ParticleSystem>();

		public void Init(RunnerParticleManager.FootstepParticleConfig[] newConfigs)
		{
			for (int i = 0; i < newConfigs.Length; i++)
			{
				// Dictionary.Add throws on a repeated tag, so every config needs a distinct tag.
				CreateParticleSystem(newConfigs[i].Asset, newConfigs[i].Tag);
			}
		}

		public void Emit(string surfaceTag)
		{
			ParticleSystem value;
			// Unknown tags are ignored; known ones are cleared first so each call shows a fresh
			// burst of 100 particles.
			if (allSystems.TryGetValue(surfaceTag, out value))
			{
				value.Clear();
				value.Emit(emitAmount);
				value.Play();
			}
		}

		private void CreateParticleSystem(GameObject particleHolder, string newTag)
		{
			GameObject gameObject = Object.Instantiate(particleHolder, Vector3.zero, Quaternion.identity) as GameObject;
			gameObject.name = newTag;
			gameObject.tag = newTag;
			gameObject.transform.parent = base.transform;
			gameObject.transform.Reset();
			// Each instance is turned 90 degrees about local y relative to this object.
			gameObject.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
			ParticleSystem component = gameObject.GetComponent<ParticleSystem>();
			allSystems.Add(newTag, component);
		}
	}
}
