/*
 * Base of an audio group that plays its sounds on a fixed set of channels, child AudioPlayers made
 * in Awake. A sound is played only on a channel that is free, so the group never plays more
 * sounds at once than it has channels; a subclass can make further channels of its own. A file
 * imports Sticky.Utils.Audio, which holds nothing.
 */
using System.Linq;
using UnityEngine;

namespace Sticky.Utils
{
	public abstract class ChanneledAudio : MonoBehaviour
	{
		[SerializeField]
		private int channelCount = 4;

		private AudioPlayer[] channels;

		protected virtual void Awake()
		{
			channels = CreateChannels(channelCount, "Channel");
		}

		protected AudioPlayer[] CreateChannels(int count, string name)
		{
			var players = new AudioPlayer[count];
			for (int i = 0; i < count; i++)
			{
				var channel = new GameObject(name + i);
				channel.transform.SetParent(transform, false);
				players[i] = channel.AddComponent<AudioPlayer>();
			}
			return players;
		}

		protected void TryPlay(AudioAsset asset)
		{
			AudioPlayer free = channels.FirstOrDefault(c => !c.isPlaying);
			if (free != null)
			{
				TryPlay(asset, free);
			}
		}

		protected void TryPlay(AudioAsset asset, AudioPlayer channel)
		{
			if (!channel.isPlaying)
			{
				channel.PlayAsset(asset);
			}
		}
	}
}

namespace Sticky.Utils.Audio
{
}
