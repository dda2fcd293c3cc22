/*
 * When the player's object enters this trigger, starts enviSettings with
 * firstThemeFadeInOverrideTime and passes the inverse of dontRememberPreviousSystem as the last
 * argument.
 */
using UnityEngine;
using Sticky.Utils.Services;

public class StartEnviSystemOnTriggerEnter : MonoBehaviour 
{

	[SerializeField]
	private MazeRuntime.EnvironmentSettings enviSettings;

	[SerializeField]
	private bool dontRememberPreviousSystem = false;

	private Player.PlayerService playerService;

	[SerializeField]
	private float firstThemeFadeInOverrideTime = -1.0f;


	protected void Awake()
	{
		playerService        = ServiceLocator.Instance.Get<Player.PlayerService>();
	}

	protected void OnTriggerEnter(Collider c)
	{
		if(playerService.PlayerGameObject == c.gameObject)
		{
			// With no settings assigned, the current StageLevel's starting settings are taken and
			// kept in the field for later entries; for other level types the field stays null.
			if(enviSettings == null) {
				MazeRunner.GameService gameService = ServiceLocator.Instance.Get<MazeRunner.GameService>();

				MazeEngine.StageLevel lvl = gameService.CurrentLevel as MazeEngine.StageLevel;
				if(lvl != null) {
					enviSettings = lvl.StartingEnviSettings;
				}

			}
			ServiceLocator.Instance.Get<MazeRuntime.ThemeGraphicService>().StartNewEnvironmentSystem(enviSettings
				, firstThemeFadeInOverrideTime, !dontRememberPreviousSystem);
		}
	}
}
