/*
 * Base of the debug menu pages. Each GUI pass lays the page out in a scroll view over the whole
 * screen, sizing its buttons to the screen, and lets the page draw its content; the page raises
 * flow events on the channel of the flow state that shows it.
 */
using Sticky.Utils;
using UnityEngine;

namespace MazeRunner
{
	public abstract class DebugMenuBaseGUIAction : MonoBehaviour, ICommunicant
	{
		protected IEventDispatcher eventDispatcher;
		protected GUIStyle labelStyle;
		protected GUIStyle buttonStyle;
		protected float buttonWidth;
		protected float buttonHeight;

		private Vector2 scrollPosition;

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			eventDispatcher = communicationChannel;
		}

		protected void OnGUI()
		{
			labelStyle = GUI.skin.label;
			buttonStyle = GUI.skin.button;
			buttonWidth = Screen.width * 0.8f;
			buttonHeight = Screen.height * 0.06f;

			GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height), GUI.skin.box);
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);
			DrawContent();
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}

		protected abstract void DrawContent();
	}
}
