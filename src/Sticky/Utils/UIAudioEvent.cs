/*
 * Asks the UI audio to play the cue of a type; a progress counter cue also says how long it runs.
 */
namespace Sticky.Utils
{
	public class UIAudioEvent : IEvent
	{
		public UIAudioEvent(UIAudioType type, float duration = 0f)
		{
			UIAudioType = type;
			Duration = duration;
		}

		public UIAudioType UIAudioType { get; private set; }

		public float Duration { get; private set; }
	}
}
