/*
 * Drives the gameplay tutorial from game events. When a game starts and the tutorial is still
 * ready, it is marked started. When a game stops with a success result while that tutorial is
 * active, it is marked complete. The factory takes both services from the locator, and the
 * constructor subscribes to the game events at once.
 */
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace GalvaVik
{

    public class GamePlayTutorialService : BasicRunnableService
    {
        private readonly TutorialStateService tutorialState;

        public GamePlayTutorialService(GameService gameService, TutorialStateService tutorialState)
        {
            this.tutorialState = tutorialState;
            gameService.GameStarted += OnGameStart;
            gameService.GameStopped += OnGameStopped;
        }

        private void OnGameStart()
        {
            if (tutorialState.IsAvailable(TutorialStateService.TutorialState.GameplayTutorial))
            {
                tutorialState.Start(TutorialStateService.TutorialState.GameplayTutorial);
            }
        }

        private void OnGameStopped(RunnerEndEvent.Result? obj)
        {
            if (tutorialState.IsActive(TutorialStateService.TutorialState.GameplayTutorial))
            {
                // The nullable result compares false when it is null or any other value, so such a
                // stop leaves the tutorial started for a later run.
                if (obj == RunnerEndEvent.Result.SUCCESS)
                {
                    tutorialState.Complete(TutorialStateService.TutorialState.GameplayTutorial);
                }
            }
        }
    }

    public class GamePlayTutorialServiceFactory : IServiceFactory<GamePlayTutorialService>
    {
        public GamePlayTutorialService Construct(IServiceLocator serviceLocator)
        {
            var gameService = serviceLocator.Get<GameService>();
            var tutorialState = serviceLocator.Get<TutorialStateService>();
            return new GamePlayTutorialService(gameService, tutorialState);
        }
    }

}
