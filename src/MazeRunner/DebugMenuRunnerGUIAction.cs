/*
 * Debug GUI panel for tuning the spawned runner's speed. DrawContent shows "No runner active"
 * until the player is spawned, then caches the RunnerConfiguration from the player object on first
 * use. It hands that configuration to the static DrawSpeedControls, which callers can reuse with
 * their own styles and sizes. The controls show the current running speed and toggle an override
 * between that speed and null. Only while an override exists, they set it to 10 or 30, or nudge it
 * by 10 units per second while - or + is held.
 */
using Player;
using Sticky.FP;
using Sticky.Utils;
using UnityEngine;
using Sticky.Utils.Services;
using MazeMovement;

namespace MazeRunner
{
	/// <summary>
	/// Allows designers to quickly tweak and test different values.
	/// </summary>
	public class DebugMenuRunnerGUIAction : DebugMenuBaseGUIAction
	{
		private PlayerService playerService;
		private RunnerConfiguration configuration;

		public DebugMenuRunnerGUIAction()
		{
			IServiceLocator sl = ServiceLocator.Instance;
			playerService = sl.Get<PlayerService>();
		}

		/// <summary>
		/// Called during our OnGUI callback.
		/// </summary>
		protected override void DrawContent()
		{
			if (playerService.IsSpawned)
			{
				// The configuration is looked up once and then kept for later frames.
				if (configuration == null) configuration = playerService.PlayerGameObject.GetComponent<RunnerConfiguration>();

				DrawSpeedControls(configuration, labelStyle, buttonStyle, buttonWidth, buttonHeight);
			}
			else GUILayout.Label("No runner active", labelStyle);
		}

		public static void DrawSpeedControls(RunnerConfiguration configuration, GUIStyle labelStyle, GUIStyle buttonStyle, float buttonWidth, float buttonHeight)
		{
			GUILayout.BeginHorizontal();

			// Speed
			{
				TextAnchor temp = labelStyle.alignment;
				labelStyle.alignment = TextAnchor.MiddleLeft;
				GUILayout.Label("Speed", labelStyle, GUILayout.ExpandWidth(true));

				labelStyle.alignment = TextAnchor.MiddleCenter;
				GUILayout.Label(configuration.RunningSpeed.ToString("0.00"), labelStyle, GUILayout.Width(buttonWidth * 0.4f));

				// Exactly one of Override or Reset is drawn per frame, chosen by whether
				// OverrideSpeed has a value. The && short-circuit keeps the other button from
				// being laid out at all.
				if (!configuration.OverrideSpeed.HasValue && GUILayout.Button("Override", buttonStyle, GUILayout.Width(buttonWidth * 0.35f), GUILayout.Height(buttonHeight)))
				{
					// The override starts at the current running speed, so engaging it causes no
					// jump.
					configuration.OverrideSpeed = configuration.RunningSpeed;
				}
				else if (configuration.OverrideSpeed.HasValue && GUILayout.Button("Reset", buttonStyle, GUILayout.Width(buttonWidth * 0.3f), GUILayout.Height(buttonHeight)))
				{
					configuration.OverrideSpeed = null;
				}

				bool oldEnabled = GUI.enabled;
				// Min, -, + and Max are greyed out until an override exists; the outer GUI.enabled
				// is restored afterwards.
				GUI.enabled = oldEnabled && configuration.OverrideSpeed != null;
				if (GUILayout.Button("Min", buttonStyle, GUILayout.Width(buttonWidth * 0.25f), GUILayout.Height(buttonHeight)))
				{
					configuration.OverrideSpeed = 10.0f;
				}
				if (GUILayout.RepeatButton("-", buttonStyle, GUILayout.Width(buttonWidth * 0.15f), GUILayout.Height(buttonHeight)))
				{
					// RepeatButton fires on every frame it is held. Scaling by unscaledDeltaTime
					// gives 10 units per real second whatever the time scale; for example, a 0.016
					// s frame lowers the speed by 0.16.
					configuration.OverrideSpeed -= Time.unscaledDeltaTime * 10.0f;
				}
				if (GUILayout.RepeatButton("+", buttonStyle, GUILayout.Width(buttonWidth * 0.15f), GUILayout.Height(buttonHeight)))
				{
					configuration.OverrideSpeed += Time.unscaledDeltaTime * 10.0f;
				}
				if (GUILayout.Button("Max", buttonStyle, GUILayout.Width(buttonWidth * 0.25f), GUILayout.Height(buttonHeight)))
				{
					configuration.OverrideSpeed = 30.0f;
				}
				GUI.enabled = oldEnabled;

				// Restores the shared label alignment saved before the Speed row.
				labelStyle.alignment = temp;
			}

			GUILayout.EndHorizontal();
		}
	}
}
