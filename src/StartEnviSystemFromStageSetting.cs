/*
 * On Start, when the current level is a StageLevel, starts that level's starting environment
 * settings with firstThemeFadeInOverrideTime as the fade time. Any other level type leaves the
 * environment unchanged.
 */
using UnityEngine;
using MazeRunner;
using MazeEngine;
using MazeRuntime;
using Sticky.Utils.Services;

public class StartEnviSystemFromStageSetting : MonoBehaviour {


	[SerializeField] private float firstThemeFadeInOverrideTime = 0.0f;
	// Use this for initialization
	void Start () {
		GameService gameService = ServiceLocator.Instance.Get<GameService>();
		ThemeGraphicService themeGraphicsService = ServiceLocator.Instance.Get<ThemeGraphicService>();

		StageLevel lvl = gameService.CurrentLevel as StageLevel;
		if(lvl != null) {
			EnvironmentSettings stageEnviSettings = lvl.StartingEnviSettings;
			themeGraphicsService.StartNewEnvironmentSystem(stageEnviSettings, 
				firstThemeFadeInOverrideTime, false);
		}


	}


}
