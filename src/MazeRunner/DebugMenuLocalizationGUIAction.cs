/*
 * Debug GUI panel for switching language. The constructor starts a coroutine that waits until the
 * localization service reports IsFinished, forces a web reload only if LoadFromGLOnStart is set
 * (false by default), and then stops its own context. Once loading and download are both finished,
 * DrawContent shows one button per locale in the current index, a button reverting to the
 * environment locale, and a button that forces a web reload. While the download is finished but
 * loading isn't, it shows an animated label instead.
 */
using Sticky;
using Sticky.GameLocalizer;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using UnityEngine;

using System.Collections.Generic;
using System.Collections;

using Sticky.Utils.Timers;

namespace MazeRunner
{
	public class DebugMenuLocalizationGUIAction : DebugMenuBaseGUIAction
	{
		bool LoadFromGLOnStart = false;
		LocalizationService localization;
		CoroutineService coroutines;
		Vector2 scroll;
		LocalizationDownloader locDownloader;

		public DebugMenuLocalizationGUIAction()
		{
			localization = ServiceLocator.Instance.Get<LocalizationService>();
			coroutines = ServiceLocator.Instance.Get<CoroutineService>();
			coroutines.StartCoroutine(CheckLocalizationLoad(), this);
		}

		IEnumerator CheckLocalizationLoad()
		{
			while (!localization.IsFinished) yield return null;

			if (localization != null)
			{
				if (LoadFromGLOnStart)
				{
					localization.ForceWebReload();
				}
			}
			// Stopping the context this coroutine was started under ends it after this single
			// pass.
			coroutines.StopContext(this);
		}

		/// <summary>
		/// Called during our OnGUI callback.
		/// </summary>
		protected override void DrawContent()
		{
			if (!localization.DownloadFinished)
			{
				float progress = 0;
				string file = string.Empty;
				GUILayout.Label("Downloading localization " + progress.ToString("0.00") + " " + file);
			}

			// The scroll position lives in a field so it persists between redraws.
			scroll = GUILayout.BeginScrollView(scroll);
			GUILayout.BeginVertical();

			if (localization.IsFinished && localization.DownloadFinished)
			{
				foreach (var kv in localization.CurrentIndex.locales)
				{
					if (GUILayout.Button(kv.language + " (" + kv.country + ")", GUILayout.MinHeight(80)))
					{
						localization.ChangeLanguage(kv);
					}
				}

				if (GUILayout.Button("Revert to default (" + localization.CurrentIndex.environmentLocale.language + " (" + localization.CurrentIndex.environmentLocale.country + "))", GUILayout.MinHeight(80)))
				{
					localization.ChangeLanguage(localization.CurrentIndex.environmentLocale);
				}
			}
			else if (localization.DownloadFinished)
			{
				// Remove(n) cuts "...." at n, where n = floor(realtime × 2) mod 4 cycles 0–3 twice
				// a second. For example, at 1.6 s n is 3 and three dots show; at n = 0 none show.
				GUILayout.Label("Loading Localization" + "....".
					Remove(Mathf.FloorToInt((Time.realtimeSinceStartup * 2) % 4)));


			}


			GUILayout.EndVertical();
			GUILayout.EndScrollView();

			GUILayout.Space(10);
			if (localization.IsFinished && localization.DownloadFinished)
				if (GUILayout.Button("Download from Game Localizer", GUILayout.MinHeight(60)))
				{
					localization.ForceWebReload();
				}
		}
	}
}
