/*
 * Creates one AudioService root object and instantiates the five channel prefabs (generic, UI,
 * ambient, music and sound effects) as its children.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class AudioService : BasicRunnableService
	{
		public AudioService(GameObject genericAudioPrefab, GameObject uiAudioPrefab, GameObject ambientAudioPrefab, GameObject musicAudioPrefab, GameObject soundEffectsAudioPrefab)
		{
			GameObject gameObject = new GameObject("AudioService");

			GameObject genericAudio = Object.Instantiate(genericAudioPrefab);
			genericAudio.transform.parent = gameObject.transform;
			GameObject uiAudio = Object.Instantiate(uiAudioPrefab);
			uiAudio.transform.parent = gameObject.transform;
			GameObject ambientAudio = Object.Instantiate(ambientAudioPrefab);
			ambientAudio.transform.parent = gameObject.transform;
			GameObject musicAudio = Object.Instantiate(musicAudioPrefab);
			musicAudio.transform.parent = gameObject.transform;
			GameObject soundEffectsAudio = Object.Instantiate(soundEffectsAudioPrefab);
			soundEffectsAudio.transform.parent = gameObject.transform;

			// DontDestroyOnLoad acts on the root and the children go with it, so all five channels
			// outlive scene loads; a second service would make a second full set.
			Object.DontDestroyOnLoad(gameObject);
		}
	}
}
