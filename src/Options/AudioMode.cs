/*
 * The sound option: Default plays the game's audio, None mutes it. The mode is stored under
 * audioMode in the options and applied to the listener's volume when loaded and when set.
 */
using UnityEngine;

namespace Options
{
	public class AudioMode : IValueProvider<AudioMode.Mode>
	{
		private const string KEY = "audioMode";

		public enum Mode
		{
			None,
			Default,
		}

		private readonly OptionManager options;

		public AudioMode(OptionManager options)
		{
			this.options = options;
			Apply();
		}

		public Mode Value
		{
			get { return (Mode)options.GetInt(KEY, (int)Mode.Default); }
			set
			{
				options.Set(KEY, (int)value);
				Apply();
			}
		}

		private void Apply()
		{
			AudioListener.volume = Value == Mode.None ? 0f : 1f;
		}
	}
}
