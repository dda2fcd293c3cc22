/*
 * Holds the game's main audio mixer, through which every sound is routed, for as long as the
 * game runs.
 */
using Sticky.Utils.Services;
using UnityEngine.Audio;

namespace MazeRunner
{
	public class AudioMixerService : IService
	{
		private readonly AudioMixer mainMixer;

		public AudioMixerService(AudioMixer mainMixer)
		{
			this.mainMixer = mainMixer;
		}
	}
}
