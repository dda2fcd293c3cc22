/*
 * Starts the shared ThemeGraphicService when this component is enabled and stops it when disabled,
 * in edit mode as well, checking IsRunning so it is not started or stopped twice.
 */
using UnityEngine;
using Sticky.Utils.Services;


namespace MazeRunner
{
	[ExecuteInEditMode]
	public class SceneThemeGraphicsMonobehaviour 
		: MonoBehaviour
	{
		[SerializeField]
		private MazeTheme themeA;

		[SerializeField]
		private MazeTheme themeB;

		[SerializeField]
		[Range(0, 1.0f)]
		private float blend;

		private MazeRuntime.ThemeGraphicService themeGraphics;

		protected void OnEnable()
		{
			themeGraphics = ServiceLocator.Instance.Get<MazeRuntime.ThemeGraphicService>();
			if (!themeGraphics.IsRunning)
			{
				themeGraphics.Start();
			}
		}

		protected void Update()
		{
		}

		protected void OnDisable()
		{
			if (themeGraphics.IsRunning)
			{
				themeGraphics.Stop();
			}
		}
	}
}
