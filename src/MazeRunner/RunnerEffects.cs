/*
 * Turns runner effects on and off from state changes: each effect lists the character states it
 * belongs to, and the manager plays or stops every child effect as the reported state enters or
 * leaves those lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MazeMovement;
using SLinq;
using UnityEngine;

namespace MazeRunner
{
	public abstract class RunnerEffect : MonoBehaviour
	{
		[SerializeField]
		private CharacterState[] states;

		public IEnumerable<CharacterState> States
		{
			get
			{
				return states;
			}
		}

		public abstract void Play();

		public abstract void Stop();
	}

	public class RunnerEffectManager : MonoBehaviour
	{
		[SerializeField]
		private CharacterStateProvider stateProvider;

		private RunnerEffect[] effects;

		private CharacterState lastState;

		protected void OnEnable()
		{
			// Resetting to None on enable means the first change afterwards is compared against
			// None.
			lastState = CharacterState.None;
			// Inactive children are included because game-object effects deactivate themselves in
			// Awake.
			effects = GetComponentsInChildren<RunnerEffect>(true);
			stateProvider.StateChanged += OnStateChanged;
		}

		protected void OnDisable()
		{
			stateProvider.StateChanged -= OnStateChanged;
		}

		private void OnStateChanged(CharacterState newState)
		{
			if (newState != lastState)
			{
				RunnerEffect[] array = effects;
				foreach (RunnerEffect runnerEffect in array)
				{
					// An effect listed for both old and new state keeps running untouched; leaving
					// its states stops it, entering them plays it.
					if (runnerEffect.States.Contains(lastState) && !runnerEffect.States.Contains(newState))
					{
						runnerEffect.Stop();
					}
					else if (!runnerEffect.States.Contains(lastState) && runnerEffect.States.Contains(newState))
					{
						runnerEffect.Play();
					}
				}
			}
			lastState = newState;
		}
	}

	public class RunnerGameObjectEffect : RunnerEffect
	{
		protected void Awake()
		{
			// Starts hidden until a matching state plays it.
			base.gameObject.SetActive(false);
		}

		public override void Play()
		{
			base.gameObject.SetActive(true);
		}

		public override void Stop()
		{
			base.gameObject.SetActive(false);
		}
	}

	public class RunnerParticleEffect : RunnerEffect
	{
		[SerializeField]
		private ParticleSystem[] particles;

		public override void Play()
		{
			ParticleSystem[] array = particles;
			foreach (ParticleSystem particleSystem in array)
			{
				particleSystem.Play();
			}
		}

		public override void Stop()
		{
			ParticleSystem[] array = particles;
			foreach (ParticleSystem particleSystem in array)
			{
				particleSystem.Stop();
			}
		}
	}
}
