/*
 * Builds the AudioMixerService from the main AudioMixer, loaded from Resources at the
 * Audio/Mixers/Main path.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using UnityEngine;
using UnityEngine.Audio;

namespace MazeRunner
{
	public class AudioMixerServiceFactory : IServiceFactory<AudioMixerService>
	{
		public const string MAIN_MIXER_PATH = "Audio/Mixers/Main";

		public AudioMixerService Construct(IServiceLocator serviceLocator)
		{
			AudioMixer mainMixer = Resources.Load<AudioMixer>(MAIN_MIXER_PATH);

			return new AudioMixerService(mainMixer);
		}
	}
}
