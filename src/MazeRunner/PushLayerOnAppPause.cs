/*
 * Pushes a PauseService pause layer whenever the app pauses or loses focus in a player build; both
 * events are ignored in the editor.
 */
using UnityEngine;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class PushLayerOnAppPause : MonoBehaviour
	{
		protected void OnApplicationPause(bool pause)
		{
			if (pause && !Application.isEditor)
			{
				ServiceLocator.Instance.Get<PauseService>().PushPauseLayer();
			}
		}

		protected void OnApplicationFocus(bool focus)
		{
			if (!focus && !Application.isEditor)
			{
				ServiceLocator.Instance.Get<PauseService>().PushPauseLayer();
			}
		}
	}
}
