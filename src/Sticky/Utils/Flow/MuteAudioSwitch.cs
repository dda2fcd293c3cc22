/*
 * Binds the switch to the audio mode option. On maps to the Default mode and off maps to None.
 * Start reads the option and sets the switch before base.Start runs.
 */
using UnityEngine;
using Sticky.Utils.Services;

namespace Sticky.Utils.Flow
{
	public class MuteAudioSwitch : UISwitch
	{
		private bool enableAudio
		{
			get
			{
				// Any mode other than None counts as on. Turning the switch on always writes
				// Default.
				return !(audioMode.Value == Options.AudioMode.Mode.None);
			}
			
			set
			{
				audioMode.Value = value ? (Options.AudioMode.Mode.Default) : (Options.AudioMode.Mode.None);
			}
		}
		
		private Options.AudioMode audioMode;
		
		protected override void Start()
		{
			var opts = ServiceLocator.Instance.Get<Options.OptionManager>();
			
			audioMode = opts.Get<Options.AudioMode>();
			IsOn = enableAudio;
			OnChanged += Changed;
			base.Start();
		}
		
		private void Changed(bool isOn)
		{
			enableAudio = isOn;
		}
	}
}
