/*
 * Plays the environment look of the run. It holds the environment settings player of the current
 * system, and while running advances it and the environment mixer each frame. A new system may
 * remember the one it replaces, so that a later trigger continues it by fading its last theme back
 * in.
 */
using System.Collections;
using MazeEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRuntime
{
	public class ThemeGraphicService : IService
	{
		private readonly CoroutineService coroutineService;
		private readonly EnvironmentSettingsService environmentSettings;

		private EnvironmentSettingsPlayer player;
		private EnvironmentSettingsPlayer rememberedPlayer;

		public ThemeGraphicService()
		{
			coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
			environmentSettings = ServiceLocator.Instance.Get<EnvironmentSettingsService>();
		}

		public bool IsRunning { get; private set; }

		public void Start()
		{
			coroutineService.StopContext(this);
			IsRunning = true;
			coroutineService.StartCoroutine(UpdateRoutine(), this);
		}

		public void Stop()
		{
			IsRunning = false;
			coroutineService.StopContext(this);
		}

		public void StartNewEnvironmentSystem(EnvironmentSettings settings, float firstThemeFadeInOverrideTime, bool rememberPrevious)
		{
			rememberedPlayer = rememberPrevious ? player : null;
			player = new EnvironmentSettingsPlayer(settings, firstThemeFadeInOverrideTime);
		}

		public void StartNewEnvironmentSystemFromLevel(StageLevel level)
		{
			if (level != null)
			{
				StartNewEnvironmentSystem(level.StartingEnviSettings, -1f, false);
			}
		}

		public void ContinueFromRemeberedEnviSystem(float overrideFadeInTime)
		{
			if (rememberedPlayer == null)
			{
				return;
			}
			player = rememberedPlayer;
			rememberedPlayer = null;
			player.RequeueLastRecord(overrideFadeInTime);
		}

		private IEnumerator UpdateRoutine()
		{
			while (true)
			{
				if (player != null)
				{
					player.Update(true);
				}
				environmentSettings.Mixer.Update(Time.deltaTime);
				yield return null;
			}
		}
	}
}
