/*
 * One theme of a timeline being played: it lasts its fade-in plus a random stay between the theme's
 * minimum and maximum, rolled again on Reset. Queue fades the theme in on the player's layer of the
 * environment mixer, over the given time, else the player's override for its first theme, else the
 * theme's own transition time.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRuntime
{
	public class EnvironmentThemeRecord
	{
		private readonly EnvironmentSettingsPlayer player;
		private readonly EnvironmentTimeline.ThemeSettings settings;
		private readonly int layer;

		public EnvironmentThemeRecord(EnvironmentSettingsPlayer player, EnvironmentTimeline.ThemeSettings settings, int layer)
		{
			this.player = player;
			this.settings = settings;
			this.layer = layer;
			Reset();
		}

		public float Duration { get; private set; }
		public bool IsQueuedOnce { get; private set; }

		public void Reset()
		{
			IsQueuedOnce = false;
			Duration = settings.TransitionTime + Random.Range(settings.MinDuration, settings.MaxDuration);
		}

		public void Queue(float overrideFadeInTime)
		{
			float fadeInTime = settings.TransitionTime;
			if (overrideFadeInTime >= 0f)
			{
				fadeInTime = overrideFadeInTime;
			}
			else if (player.NumQueuedThemes == 0 && player.FirstThemeOverrideTime >= 0f)
			{
				fadeInTime = player.FirstThemeOverrideTime;
			}
			ServiceLocator.Instance.Get<EnvironmentSettingsService>().Mixer.AddBlendable(settings.Theme.GetData(), layer, 1f, AnimationCurve.EaseInOut(0f, 0f, fadeInTime, 1f), -1f);
			IsQueuedOnce = true;
		}
	}
}
