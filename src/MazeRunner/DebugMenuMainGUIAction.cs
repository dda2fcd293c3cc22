/*
 * Root debug menu: a column of centred buttons that either dispatch flow events opening sub-menus
 * (localization, hazard, stage, cutscene, currency, boosts, runner, server, daily events) or act
 * directly on services. Hazard testing, stage testing and cutscene buttons are disabled while a
 * game is running. Boosts, Runner and hazard info are enabled only while one is running. Most
 * services are looked up once in the constructor; a few actions look theirs up on click.
 */
using Objectives;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Services;
using System;
using UnityEngine;

namespace MazeRunner
{
	public class DebugMenuMainGUIAction : DebugMenuBaseGUIAction
	{
		private GameService gameService;
		private StageObjectiveService stageObjectiveService;
		private DailyObjectiveScheduler dailyObjectiveService;

		public DebugMenuMainGUIAction()
		{
			IServiceLocator sl = ServiceLocator.Instance;
			gameService = sl.Get<GameService>();
			stageObjectiveService = ServiceLocator.Instance.Get<StageObjectiveService>();
			dailyObjectiveService = ServiceLocator.Instance.Get<DailyObjectiveScheduler>();
		}

		/// <summary>
		/// Called during our OnGUI callback.
		/// </summary>
		protected override void DrawContent()
		{
			if (DrawButton("Localization"))
			{
				eventDispatcher.Invoke(new FlowEventDebugLocalization());
			}

			// Gaps are 5% of buttonWidth, so spacing scales with the button size.
			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Hazard testing", !gameService.IsRunning))
			{
				eventDispatcher.Invoke(new FlowEventDebugHazardTest());
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Stage testing", !gameService.IsRunning))
			{
				eventDispatcher.Invoke(new FlowEventDebugStageTest());
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Complete latest objective"))
			{
				// Only the first current stage objective is force-completed.
				stageObjectiveService.CurrentObjectives.First().ForceComplete();
			}

			GUILayout.Space(buttonWidth * 0.05f);
			if (DrawButton("Complete daily objective"))
			{
				// The first daily objective is force-completed only when it isn't null.
				if (dailyObjectiveService.CurrentObjectives.First() != null)
					dailyObjectiveService.CurrentObjectives.First().ForceComplete();
			}
			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Create new daily objective"))
			{
				// The stored daily objective history is cleared first, then the scheduler is
				// force-reset.
				ServiceLocator.Instance.Get<ObjectiveProgressionHistoryService>().ClearDailyObjectives();
				dailyObjectiveService.ForceReset();
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Narrative Cutscene", !gameService.IsRunning))
			{
				eventDispatcher.Invoke(new FlowEventDebugNarrativeCutscene());
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Currency"))
			{
				eventDispatcher.Invoke(new FlowEventDebugCurrency());
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Boosts", gameService.IsRunning))
			{
				eventDispatcher.Invoke(new FlowEventDebugBoosts());
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Runner", gameService.IsRunning))
			{
				eventDispatcher.Invoke(new FlowEventDebugRunner());
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Server"))
			{
				eventDispatcher.Invoke(new FlowEventDebugServer());
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("DailyEvents"))
			{
				eventDispatcher.Invoke(new FlowEventDebugDailyEvents());
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("ToMainMenu"))
			{
				eventDispatcher.Invoke(new ToMainMenu());
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Show banner"))
			{
				ServiceLocator.Instance.Get<MoPubAdAdaptor>().ShowBanner();
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Hide banner"))
			{
				ServiceLocator.Instance.Get<MoPubAdAdaptor>().HideBanner();
			}

			GUILayout.Space(buttonWidth * 0.05f);

			// Red content colour applies to the CRASH button only; it is set back to white right
			// after.
			GUI.contentColor = Color.red;

			if (DrawButton("CRASH"))
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				// With doc set to null, the following line throws NullReferenceException inside
				// the GUI callback.
				doc = null;
				Debug.Log(doc.Attributes.Count);
			}

			GUI.contentColor = Color.white;

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Toggle UI Visibility"))
			{
				Canvas[] canvases = FindObjectsOfType<Canvas>();
				// The new state is the opposite of the first canvas camera's state and is applied
				// to all cameras, so mixed states converge. If the first camera is enabled,
				// newEnabled is false and every camera is disabled. With no canvases, nothing
				// changes.
				bool newEnabled = canvases.Length > 0 && !canvases[0].worldCamera.enabled;
				for (int i = 0; i < canvases.Length; ++i)
				{
					canvases[i].worldCamera.enabled = newEnabled;
				}
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Toggle Hazard Info UI", gameService.IsRunning))
			{
				GameService gs = ServiceLocator.Instance.Get<GameService>();
				// Flips the game service's Debug flag, fetching the service again rather than
				// using the cached field.
				gs.Debug = !gs.Debug;
			}

			GUILayout.Space(buttonWidth * 0.05f);

			if (DrawButton("Clear data"))
			{
				Debug.Log("********** Debug GUI clears all!");
				// Deletes every PlayerPrefs key, then saves so the wipe is written immediately.
				PlayerPrefs.DeleteAll();
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Draws a fixed-size button centred between flexible spaces. The enabled argument is ANDed
		/// with the current GUI.enabled, so an outer disabled state still wins, and the old value
		/// is restored so later widgets are unaffected. Returns true on the frame the button is
		/// clicked.
		/// </summary>
		private bool DrawButton(string title, bool enabled = true)
		{
			bool oldEnabled = GUI.enabled;
			GUI.enabled = oldEnabled && enabled;
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			bool result = GUILayout.Button(title, buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUI.enabled = oldEnabled;
			return result;
		}
	}
}
