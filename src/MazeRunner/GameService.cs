/*
 * Runs one maze play session. Start requests an asynchronous load of the selected level and holds
 * game time near zero with a pause modifier keyed to this service. The load callback starts the
 * camera and theme services, spawns the player, initializes the maze updater and starts a
 * per-frame update coroutine, then lifts the pause. A runner end is always stored in endResult and
 * reported on the registered channel as Win or Lose, either at once if interactive or on the next
 * EnableInteraction. Stop tears everything down and hands the stored result to GameStopped, while
 * slow motion runs under its own coroutine context.
 */
using System.Collections;
using GameCamera;
using Sticky.Utils;
using Sticky.Utils.Services;
using MazeEngine;
using MazeRuntime;
using Objectives;
using Player;
using UnityEngine;
using MazeRuntime.MazeExtensions;

namespace MazeRunner
{
    public class GameService : BasicRunnableService, IInteractive, ICommunicant
    {
        /// <summary>
        /// Length in seconds of the slow-motion fade, handed to the Timer in SlowMotionFade.
        /// </summary>
        private const float SLOW_MOTION_FADE_TIME = 2f;

        public readonly MazeCreator mazeCreator;
        public readonly MazeUpdater mazeUpdater;

        /// <summary>
        /// The events start with empty delegates, so raising them with no subscribers does not
        /// throw a null reference.
        /// </summary>
        public event System.Action GameStarted = delegate {};
        public event System.Action GameRespawn = delegate {};
        public event System.Action<RunnerEndEvent.Result?> GameStopped = delegate {};
        /// <summary>
        /// The default handler returns null, so Start falls back to the root segment; with several
        /// subscribers a multicast Func yields only the last handler's value.
        /// </summary>
        public event System.Func<Segment> GetOverrideSpawnSegment = delegate { return null; };
		
        private readonly CoroutineService coroutineService;
		private readonly StageSelectorService levelSelector;
        private readonly PlayerService playerService;
        private readonly RuntimePlayerDataInjector injector;
        private readonly CameraService cameraService;
        private readonly ThemeGraphicService themeGraphicsService;
        private readonly CompletedObjectiveService completedObjService;

        /// <summary>
        /// Counts Respawn calls since the last Start, which resets it to zero;
        /// StartCountdownLayerAction reads it through Respawns.
        /// </summary>
        private int respawns;
        private IEventDispatcher events;
        /// <summary>
        /// Null means no runner end has arrived since the last Start or Respawn, both of which
        /// clear it.
        /// </summary>
        private RunnerEndEvent.Result? endResult;
        /// <summary>
        /// Used both as a coroutine context and as the time-modifier key, so slow motion can be
        /// stopped without stopping UpdateRoutine, which runs under this service's own context.
        /// </summary>
        private object slowMoObject = new object();

        public GameService(CoroutineService coroutineService, StageSelectorService levelSelector, PlayerService playerService,
                           MazeCreator creator, MazeUpdater updater, RuntimePlayerDataInjector injector, CameraService cameraService, 
                           ThemeGraphicService themeGraphics, CompletedObjectiveService completedObjService)
        {
            this.coroutineService = coroutineService;
			this.levelSelector = levelSelector;
            this.playerService = playerService;
            this.mazeCreator = creator;
            this.mazeUpdater = updater;
            this.injector = injector;
            this.cameraService = cameraService;
            this.themeGraphicsService = themeGraphics;
            this.completedObjService = completedObjService;
        }

        public bool IsInteractive { get; private set; }
        public bool IsLoading { get; private set; }
        public int Respawns { get { return respawns; } }
        public MazeEngine.ILevel CurrentLevel { get { return (mazeCreator != null) ? mazeCreator.CurrentLevel : null; } }

        public bool Debug
        {
            get { return mazeUpdater.Debug; }
            set { mazeUpdater.Debug = value; }
        }

        public override void Start()
        {
            base.Start();
            
            // Frees unused assets and collects garbage before the new level loads; Stop does the
            // same after teardown.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            // Stays true until the load callback below has finished wiring the level.
            IsLoading = true;
            endResult = null;
            respawns = 0;

            ILevel level = levelSelector.GetSelectedLevel();
            // Everything inside this callback needs the built maze, so it runs only once level
            // initialization completes.
            mazeCreator.InitializeAsync( level, () =>
            {
                cameraService.Start();
                themeGraphicsService.Start();

                completedObjService.ClearQueues();

                // spawn the player in before initializing the maze updater.  this
                // gives us a reference to the spawn point in the current level that
                // we can pass along to the maze updater as a spawn segment
                Segment overrideSpawnSegment = GetOverrideSpawnSegment();
                playerService.SpawnPlayer(overrideSpawnSegment ?? mazeCreator.RootSegment, true);
                // Passes false here for the first initialization, while Respawn passes true.
                mazeUpdater.Initialize( playerService.PlayerGameObject, false );

                // start the maze update loop
                coroutineService.StartCoroutine( UpdateRoutine(), this );

                // The as-cast yields null when the selected level is not a StageLevel.
                themeGraphicsService.StartNewEnvironmentSystemFromLevel(level as StageLevel);

                // The intro cutscene is optional and is anchored to the freshly spawned player's
                // transform.
                if (level.IntroCutscene != null)
                {
                    Sticky.Utils.Services.ServiceLocator.Instance.Get<CutsceneRunnerService>().RunCutscene(level.IntroCutscene, playerService.PlayerGameObject.transform);
                }
			
				// Removes the pause modifier that Start adds after requesting the load, so game
				// time runs once loading is done.
				Sticky.Utils.Services.ServiceLocator.Instance.Get<PauseService>().RemovePauseTimeModifier(this);
				// Runner end events are handled only after loading; Stop removes this
				// subscription.
				Sticky.Utils.Services.ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerEndEvent>(OnRunnerEndEvent);
				
	            IsLoading = false;

	            // The channel is set only through RegisterCommunicationChannel, so GameLoaded is
	            // skipped if none was registered.
	            if (events != null) 
				{
		            events.Invoke<GameLoaded>(new GameLoaded());
	            }

                GameStarted();
            });
				
				// Holds game time near zero under this service's key until the load callback
				// removes it.
				Sticky.Utils.Services.ServiceLocator.Instance.Get<PauseService>().AddPauseTimeModifier(this);
        }

        public void Respawn(bool allowCharacterSwitch)
        {
            // Respawn does nothing unless the service is running.
            if (!IsRunning) return;

            endResult = null;
            respawns++;
            // Restores segment visibility, obstacles and missing segments before the player is
            // placed again.
            mazeCreator.SetAllSegmentsVisible();
            mazeCreator.ResetObstacles();
            mazeCreator.AddMissingSegments();

            // Uses the updater's respawn segment unless the segment the player is in is flagged
            // RespawnInThisSeg.
            var spawnSegment = mazeUpdater.RespawnSegment;

            if (mazeUpdater.CurrentPlayerSegment != null 
            &&  mazeUpdater.CurrentPlayerSegment.RespawnInThisSeg)
            {
                spawnSegment = mazeUpdater.CurrentPlayerSegment;
            }

            playerService.SpawnPlayer(spawnSegment, allowCharacterSwitch);

            // Passes true here, unlike the first initialization in Start.
            mazeUpdater.Initialize(playerService.PlayerGameObject, true);
            
            GameRespawn();
        }

		public override void Stop()
		{
            base.Stop();

		    IsInteractive = false;
		    // Ends UpdateRoutine, which was started with this service as its context, before the
		    // maze and player are destroyed.
		    coroutineService.StopContext( this );
            cameraService.Stop();
			themeGraphicsService.Stop();
            mazeCreator.Destroy();
            mazeUpdater.Stop();
            playerService.DestroyPlayer();

		    if (CurrentLevel != null) CurrentLevel.Dispose();

			// Ends any slow-motion fade so its time modifier is not left behind after the session.
			StopSlowMotion();
			
			Sticky.Utils.Services.ServiceLocator.Instance.Get<PauseService>().RemovePauseTimeModifier(this);
			Sticky.Utils.Services.ServiceLocator.Instance.Get<GlobalEvents>().Invoke<GameEndedEvent>(new GameEndedEvent());
			Sticky.Utils.Services.ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerEndEvent>(OnRunnerEndEvent);
			// The result is null when no RunnerEndEvent arrived since the last Start or Respawn.
			GameStopped( endResult );

            Resources.UnloadUnusedAssets();
            System.GC.Collect();
		}

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            events = communicationChannel;
        }

        /// <summary>
        /// If a runner end arrived while interaction was off, it is reported here once interaction
        /// returns; any result other than LOSE counts as Win.
        /// </summary>
        public void EnableInteraction()
        {
            if (!IsRunning) return;

            if (!IsInteractive)
            {
                IsInteractive = true;

                if (endResult != null && events != null)
                {
                    if (endResult.Value == RunnerEndEvent.Result.LOSE)
                    {
                        events.Invoke<Lose>(new Lose());
                    }
                    else
                    {
                        events.Invoke<Win>(new Win());
                    }
                }
            }
        }

        /// <summary>
        /// Turning interaction off also ends slow motion and removes its time modifier.
        /// </summary>
        public void DisableInteraction()
        {
            if (!IsRunning) return;

            if (IsInteractive)
            {
                IsInteractive = false;
                StopSlowMotion();
            }
        }

        /// <summary>
        /// Stops any fade in progress first, so every call starts the fade over from the beginning.
        /// </summary>
        public void StartSlowMotion()
		{
			StopSlowMotion();

			coroutineService.StartCoroutine(SlowMotionFade(), slowMoObject);
		}

        /// <summary>
        /// Runs once per frame while the service is running, updating the creator, then the
        /// updater, then the data injector.
        /// </summary>
        private IEnumerator UpdateRoutine()
		{
			while(IsRunning)
			{
			    mazeCreator.Update();
                mazeUpdater.Update();

			    injector.LateUpdate();
				
				yield return null;
			}
		}
        
		/// <summary>
		/// Stops the fade coroutine and removes the time modifier registered under slowMoObject.
		/// </summary>
		private void StopSlowMotion()
		{
			coroutineService.StopContext(slowMoObject);
			Sticky.Utils.Services.ServiceLocator.Instance.Get<Sticky.Utils.TimeManagerService>().RemoveTimeModifier( slowMoObject );
		}

        /// <summary>
        /// Each frame passes the timer's progress to the time manager under slowMoObject for as
        /// long as the Timer converts to true; after that StopSlowMotion removes the modifier.
        /// </summary>
        private IEnumerator SlowMotionFade()
        {
            Timer t = new Timer( SLOW_MOTION_FADE_TIME, true );
            
            while(t)
			{
				Sticky.Utils.Services.ServiceLocator.Instance.Get<Sticky.Utils.TimeManagerService>().AddTimeModifier( slowMoObject, t.progress );
				
				yield return null;
			}

			StopSlowMotion();
        }

		/// <summary>
		/// Reports Win or Lose at once only while interactive with a channel registered; the result
		/// is stored either way, so EnableInteraction and GameStopped can still use it.
		/// </summary>
		private void OnRunnerEndEvent(RunnerEndEvent evt)
		{
		    if (IsInteractive && events != null)
		    {
		        if (evt.result == RunnerEndEvent.Result.LOSE)
		        {
		            events.Invoke<Lose>(new Lose());
		        }
		        else
		        {
		            events.Invoke<Win>(new Win());
		        }
		    }

		    endResult = evt.result;
		}
    }
}
