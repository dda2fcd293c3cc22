/*
 * Debug GUI panel listing cutscenes 1..N, with N read once from a new NarrativeCutsceneLoader.
 * Play stores the zero-based index in the loader's static DebugOverrideCutscene and dispatches
 * ToNextScreen.
 */
using Sticky.Utils;
using UnityEngine;

namespace MazeRunner
{
	public class DebugMenuNarrativeCutsceneTestingGUIAction : DebugMenuBaseGUIAction
	{
		private int cutsceneCount;

		public DebugMenuNarrativeCutsceneTestingGUIAction()
		{
			cutsceneCount = new NarrativeCutsceneLoader().CutsceneCount;
		}

		protected override void DrawContent()
		{
			for (int i = 0; i < cutsceneCount; ++i)
			{
				GUILayout.BeginHorizontal(GUI.skin.box);

				TextAnchor temp = labelStyle.alignment;
				labelStyle.alignment = TextAnchor.MiddleLeft;
				// Labels are one-based: index 0 shows "Cutscene 1".
				GUILayout.Label("Cutscene " + (i + 1), labelStyle, GUILayout.ExpandWidth(true));
				labelStyle.alignment = temp;

				if (GUILayout.Button("Play", buttonStyle, GUILayout.Width(buttonWidth * 0.5f), GUILayout.Height(buttonHeight)))
				{
					NarrativeCutsceneLoader.DebugOverrideCutscene = i;
					eventDispatcher.Invoke(new ToNextScreen());
				}

				GUILayout.EndHorizontal();
			}
		}
	}
}
