/*
 * Plays interface sounds for UIAudioEvent messages, using the clip configured for each event type.
 * Counter events share one channel made in Awake. The first start runs a coroutine that plays the
 * click until a shared stop time. Later starts only push that time further. A stop event whose
 * type has no clip sets the time to 0, ending the loop next frame.
 */
using UnityEngine;
using System.Linq;
using System.Collections;

using Sticky.Utils.Services;
using Sticky.Utils;

namespace MazeRunner
{
	public class UIAudio : ChanneledAudio
	{
		[SerializeField]
		private UIAudioConfig[] audioConfigs;
		
		private GlobalEvents globalEvents;

		private float resultScreenCounterStopTime;
		private AudioPlayer resultScreenCounterPlayer;

		protected override void Awake()
		{
			base.Awake();

			globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();

			resultScreenCounterPlayer = CreateChannels(1, "ResultScreenCounter")[0];

			globalEvents.Subscribe<UIAudioEvent>(OnUIAudioEvent, false);
		}

		protected void OnDestroy()
		{
			globalEvents.Unsubscribe<UIAudioEvent>(OnUIAudioEvent);
		}

		private void OnUIAudioEvent(UIAudioEvent e)
		{
			// FirstOrDefault takes the first config whose Type matches, so later duplicates are
			// ignored; no match leaves asset null.
			UIAudioConfig config = audioConfigs.FirstOrDefault(c => c.Type == e.UIAudioType);
			AudioAsset asset = config != null ? config.Asset : null;
			if (asset != null)
			{
				if (e.UIAudioType == UIAudioType.ProgressCounterStart)
					OnCounterEvent(e.Duration, asset);
				else
					TryPlay(asset);
			}
			else if (e.UIAudioType == UIAudioType.ProgressCounterStop)
			{
				resultScreenCounterStopTime = 0;
			}
		}

		private void OnCounterEvent(float duration, AudioAsset asset)
		{
			if (duration <= 0)
				return;

			// Stop times only grow: a 3 s counter at t=10 followed by a 1 s counter at t=11 keeps
			// the sound until t=13.
			float stopTime = Time.realtimeSinceStartup + duration;
			if (stopTime > resultScreenCounterStopTime)
				resultScreenCounterStopTime = stopTime;

			// keeps the counter (click) sound playing (looping) until its time to stop
			if (!resultScreenCounterPlayer.isPlaying)
				StartCoroutine("DoResultScreenCounter", asset);
		}

		private IEnumerator DoResultScreenCounter(AudioAsset asset)
		{
			TryPlay(asset, resultScreenCounterPlayer);

			while (Time.realtimeSinceStartup < resultScreenCounterStopTime)
				yield return null;

			resultScreenCounterPlayer.Stop();
		}

		[System.Serializable]
		public class UIAudioConfig
		{
			[SerializeField]
			private UIAudioType type;

			[SerializeField]
			private AudioAsset asset;

			public UIAudioType Type { get { return type; } }
			public AudioAsset Asset { get { return asset; } }
		}
	}
}
