/*
 * The steps of the new-user funnel in the order a new player meets them, from the intro through the
 * guided tutorial run and its results to the main menu; TutorialAnalyticsService reports a step's
 * number once.
 */
namespace GalvaVik
{
	public enum NUFState
	{
		INTRO_START,
		LOADING_TUTORIAL,
		RUN_STARTED,
		TUTORIAL_SWIPE_RIGHT,
		TUTORIAL_SWIPE_LEFT,
		TUTORIAL_SWIPE_UP,
		TUTORIAL_SWIPE_DOWN,
		TUTORIAL_TURN_LEFT,
		TUTORIAL_TURN_RIGHT,
		TUTORIAL_CHECKPOINT,
		TUTORIAL_REACHED_CAMP,
		RESULT_STATS,
		RESULT_OBJECTIVES,
		RESULT_STAGE_UP,
		PURCHASE_OUTFIT,
		EQUIP_OUTFIT,
		MAIN_MENU
	}
}
