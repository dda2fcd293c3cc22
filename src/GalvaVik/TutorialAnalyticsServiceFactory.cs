/*
 * Builds a TutorialAnalyticsService from two fixed lookup tables and four services taken from the
 * locator. One table maps tutorial message keys to the NUFState for each swipe or turn step. The
 * other maps screen names, from the intro cutscene through the results pages to the main menu, to
 * NUFState values.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Analytics;
using Sticky.Utils.Services;
using MazeRunner;

namespace GalvaVik
{
	public class TutorialAnalyticsServiceFactory : IServiceFactory<TutorialAnalyticsService>
	{
		public TutorialAnalyticsService Construct(IServiceLocator serviceLocator)
		{
			// These dictionaries use the default ordinal, case-sensitive string comparer, so a
			// lookup needs the exact key text.
			Dictionary<string, NUFState> messageAnalyticsDictionary = new Dictionary<string, NUFState>()
			{
				{"tutorial_message_dodgeright", NUFState.TUTORIAL_SWIPE_RIGHT},
				{"tutorial_message_dodgeleft", NUFState.TUTORIAL_SWIPE_LEFT},
				{"tutorial_message_jump", NUFState.TUTORIAL_SWIPE_UP},
				{"tutorial_message_slide", NUFState.TUTORIAL_SWIPE_DOWN},
				{"tutorial_message_turnleft", NUFState.TUTORIAL_TURN_LEFT},
				{"tutorial_message_turnright", NUFState.TUTORIAL_TURN_RIGHT}
			};

			// The same exact comparison applies here, including the space in "Results Objectives".
			Dictionary<string, NUFState> menuAnalyticsDictionary = new Dictionary<string, NUFState>()
			{
				{"IntroCutscene", NUFState.INTRO_START},
				{"NUFLoading", NUFState.LOADING_TUTORIAL},
				{"GuidedTutorial", NUFState.RUN_STARTED},
				{"RunCompleted", NUFState.RESULT_STATS},
				{"Results Objectives", NUFState.RESULT_OBJECTIVES},
				{"LevelUp", NUFState.RESULT_STAGE_UP},
				{"CraftOutfit", NUFState.PURCHASE_OUTFIT},
				{"RunnerOverview", NUFState.EQUIP_OUTFIT},
				{"MainMenu", NUFState.MAIN_MENU}
			};

			// All four services are resolved here, at construction, and passed into the new
			// service.
			var amazon = serviceLocator.Get<AmazonAnalyticsService>();
			var globalEvents = serviceLocator.Get<GlobalEvents>();
			var checkpointService = serviceLocator.Get<CheckpointService>();
			var gameService = serviceLocator.Get<GameService>();
			return new TutorialAnalyticsService(amazon, globalEvents, messageAnalyticsDictionary, menuAnalyticsDictionary, checkpointService, gameService);
		}
	}
}
