/*
 * Loads the five audio channel prefabs from Resources by fixed paths and builds an AudioService
 * from them. The channels exist as soon as this factory has run.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using UnityEngine;

namespace MazeRunner
{
	public class AudioServiceFactory : IServiceFactory<AudioService>
	{
		public const string GENERIC_AUDIO_PREFAB_PATH = "Audio/GenericAudio";
		public const string UI_AUDIO_PREFAB_PATH = "Audio/UIAudio";
		public const string AMBIENT_AUDIO_PREFAB_PATH = "Audio/AmbientAudio";
		public const string MUSIC_AUDIO_PREFAB_PATH = "Audio/MusicAudio";
		public const string SOUND_EFFECTS_AUDIO_PREFAB_PATH = "Audio/SoundEffectsAudio";

		public AudioService Construct(IServiceLocator serviceLocator)
		{
			AudioListenerService audioListenerService = ServiceLocator.Instance.Get<AudioListenerService>();

			// Paths are relative to a Resources folder and carry no extension. Every path must
			// resolve: Resources.Load gives null for a missing prefab, and Object.Instantiate in
			// AudioService throws on null.
			GameObject genericAudioPrefab = Resources.Load<GameObject>(GENERIC_AUDIO_PREFAB_PATH);
			GameObject uiAudioPrefab = Resources.Load<GameObject>(UI_AUDIO_PREFAB_PATH);
			GameObject ambientAudioPrefab = Resources.Load<GameObject>(AMBIENT_AUDIO_PREFAB_PATH);
			GameObject musicAudioPrefab = Resources.Load<GameObject>(MUSIC_AUDIO_PREFAB_PATH);
			GameObject soundEffectsAudioPrefab = Resources.Load<GameObject>(SOUND_EFFECTS_AUDIO_PREFAB_PATH);

			return new AudioService(genericAudioPrefab, uiAudioPrefab, ambientAudioPrefab, musicAudioPrefab, soundEffectsAudioPrefab);
		}
	}
}
