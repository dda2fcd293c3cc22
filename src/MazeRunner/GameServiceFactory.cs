/*
 * Wires up a GameService: fetches the shared services from the locator, then builds a new
 * MazeConfiguration, MazeCreator, MazeUpdater and RuntimePlayerDataInjector for it on every
 * Construct call. The creator and the injector get the same configuration instance. The callback,
 * event and world-bending services go only to the MazeUpdater, not to the GameService itself.
 */
using GameCamera;
using MazeEngine;
using MazeRuntime;
using Objectives;
using Player;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace MazeRunner
{
    /// <summary>
    /// Factory method for Game Service - starts and stops all runtime systems involved in actually running
    /// a maze.
    /// </summary>
    public class GameServiceFactory : IServiceFactory<GameService>
    {
        public GameService Construct( IServiceLocator serviceLocator )
        {
            // Get required properties by value from the service locator
            CoroutineService coroService = serviceLocator.Get<CoroutineService>();
            StageSelectorService levelSelector = serviceLocator.Get<StageSelectorService>();
            CameraService camService = serviceLocator.Get<CameraService>();
            ThemeGraphicService themeGraphicsService = serviceLocator.Get<ThemeGraphicService>();
            PlayerService playerService = serviceLocator.Get<PlayerService>();
            UnityCallbackService callbackService = serviceLocator.Get<UnityCallbackService>();
            GlobalEvents eventService = serviceLocator.Get<GlobalEvents>();
            WorldBendingService worldBending = serviceLocator.Get<WorldBendingService>();

            // configuration data directly from the asset files for this run
            MazeConfiguration mazeConfiguration = new MazeConfiguration();
            CompletedObjectiveService completedObjectiveService = serviceLocator.Get<CompletedObjectiveService>();

            MazeCreator mazeCreator = new MazeCreator( coroService, mazeConfiguration );
            // The updater takes the creator, so the creator must be built first; the injector then
            // needs both the configuration and the updater.
            MazeUpdater mazeUpdater = new MazeUpdater( mazeCreator, coroService, themeGraphicsService, worldBending,
                                                       callbackService, eventService );

            RuntimePlayerDataInjector dataInjector = new RuntimePlayerDataInjector( mazeConfiguration, mazeUpdater );

            GameService retVal = new GameService( coroService, levelSelector, playerService, mazeCreator, mazeUpdater,
                                                  dataInjector, camService, themeGraphicsService, completedObjectiveService );

            return retVal;
        }
    }
}
