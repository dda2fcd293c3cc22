/*
 * Drives the VolumeSandstorm mixer parameter from how strongly sandstorm scenery is blended in.
 * Between OnEnable and OnDisable, blendable added and removed events arrive through GlobalEvents.
 * A blendable is kept only when its theme spawns one of the sandstorm prefabs. Each frame, Update
 * maps the largest current weight onto the volume range.
 */
using SLinq;
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

using Sticky.Utils;
using Sticky.Utils.Services;

namespace GalvaVik
{
	public class SandstormAudio : MonoBehaviour
	{
		private const string VOLUME_SANDSTORM_PARAMETER = "VolumeSandstorm";

		[SerializeField]
		[MinMaxRange(-80f, 20f, true)]
		private MinMaxRange minMaxVolume;
		[SerializeField]
		private GameObject[] sandstormPrefabs;
		[SerializeField]
		private AudioMixer audioMixer;

		private GlobalEvents globalEvents;
		private List<MazeRuntime.ILayerBlendable> listeningBlendables;

		protected void Awake()
		{
			globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
			listeningBlendables = new List<MazeRuntime.ILayerBlendable>();
		}

		protected void OnEnable()
		{
			globalEvents.Subscribe<MazeRuntime.BlendableAddedEvent>(OnBlendableAdded, false);
			globalEvents.Subscribe<MazeRuntime.BlendableRemovedEvent>(OnBlendableRemoved, false);
		}

		protected void OnDisable()
		{
			globalEvents.Unsubscribe<MazeRuntime.BlendableAddedEvent>(OnBlendableAdded);
			globalEvents.Unsubscribe<MazeRuntime.BlendableRemovedEvent>(OnBlendableRemoved);
		}

		private void OnBlendableAdded(MazeRuntime.BlendableAddedEvent obj)
		{
			MazeRuntime.EnvironmentTheme.ThemeData envTheme = obj.layerBlendable.Blendable as MazeRuntime.EnvironmentTheme.ThemeData;
			// Matches by reference: a theme qualifies if the gameObject of any spawnable is the
			// same object as one of sandstormPrefabs.
			if (envTheme != null && envTheme.Spawnables.Any((MazeRuntime.EnvironmentTheme.SpawnableObject go) => sandstormPrefabs.Any((GameObject snd) => snd == go.gameObject)))
			{
				listeningBlendables.Add(obj.layerBlendable);
			}
		}

		private void OnBlendableRemoved(MazeRuntime.BlendableRemovedEvent obj)
		{
			// A blendable that was never added is not found, so removing it does nothing.
			listeningBlendables.Remove(obj.layerBlendable);
		}

		protected void Update()
		{
			// Starting at 0 means an empty list gives minMaxVolume.Min; with weights 0.2 and 0.75,
			// the 0.75 wins.
			float highestWeight = 0f;
			foreach (MazeRuntime.ILayerBlendable blendable in listeningBlendables)
			{
				highestWeight = Mathf.Max(highestWeight, blendable.ActualWeight);
			}
			// Mathf.Lerp clamps the weight to 0..1, so with a range of -80 to 0 a weight of 0.75
			// sets -20.
			float vol = Mathf.Lerp(minMaxVolume.Min, minMaxVolume.Max, highestWeight);
			audioMixer.SetFloat(VOLUME_SANDSTORM_PARAMETER, vol);
		}
	}
}
