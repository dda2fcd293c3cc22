/*
 * Controls pausing during a run in two ways: a time-scale modifier of 0.0002 registered with the
 * time manager under the caller's key, and the PauseLayer canvas. The layer may be pushed only
 * while running, interactive, not already shown, not between a runner death and the next spawn or
 * end, and not during the camp cutscene. Losing interaction freezes time under this service's own
 * key, and regaining it unfreezes time and marks the layer as gone. Other services such as
 * GameService add and remove modifiers under their own keys.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    /// <summary>
    /// Service for managing the pausing in the game.
    /// Use CanPause to check if the pause layer can be shown.
    /// Use PushPauseLayer to show the layer.
    /// </summary>
    [System.Serializable]
    public class PauseService : BasicRunnableService, ILayerStackInteractor, IInteractive
    {
        /// <summary>
        /// Paused counts any Time.timeScale at or below this value as paused.
        /// </summary>
        private const float SAFE_PAUSE_TIMESCALE = .0002f;
        /// <summary>
        /// Pausing is refused while this cutscene is playing.
        /// </summary>
        private const string ENDGAME_CUTSCENE_PATH = "Cutscene_ReachedCamp";

        private FlowCanvas pauseLayer;
        private FlowLayerStack flowLayerStack;
        private TimeManagerService timeService;
        private CutsceneRunnerService cutsceneService;

        private bool isInteractive;
        private bool isInDeadState;
        /// <summary>
        /// Set when the layer is pushed and cleared only in EnableInteraction, when this service
        /// gets interaction back.
        /// </summary>
        private bool isLayerPushed;

        public PauseService( TimeManagerService timeService, CutsceneRunnerService cutsceneService )
        {
            // The pause layer canvas is loaded once, at construction.
            this.pauseLayer = ResourceHandle.Load<FlowCanvas>( "PauseLayer" ).Value;
            this.timeService = timeService;
            this.cutsceneService = cutsceneService;
        }

        public bool Paused { get { return Time.timeScale <= SAFE_PAUSE_TIMESCALE; } }
        public bool IsInteractive { get { return isInteractive; } }

        public override void Start()
        {
            base.Start();

            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerDiedEvent>( HandleOnRunnerDied );
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerEndEvent>( HandleOnRunnerEnd );
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerSpawnedEvent>( HandleOnRunnerSpawned );
        }

        public override void Stop()
        {
            base.Stop();

            // Removes this service's own modifier, so stopping while interaction is off does not
            // leave time frozen.
            RemovePauseTimeModifier( this );

            ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerDiedEvent>( HandleOnRunnerDied );
            ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerEndEvent>( HandleOnRunnerEnd );
            ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerSpawnedEvent>( HandleOnRunnerSpawned );
        }

        public void RegisterFlowLayerStack( FlowLayerStack flowLayerStack )
        {
            this.flowLayerStack = flowLayerStack;
        }

        /// <summary>
        /// Checks if the game can be paused.
        /// </summary>
        /// <returns>True if the pause layer can be shown.</returns>
        public bool CanPause()
        {
            return IsRunning
                && isInteractive
                && !isLayerPushed
                && !isInDeadState
                && !cutsceneService.IsCutsceneRunning( ENDGAME_CUTSCENE_PATH );
        }

        /// <summary>
        /// Displays the pause layer.
        /// </summary>
        public void PushPauseLayer()
        {
            if ( !CanPause() )
            {
                return;
            }

            isLayerPushed = true;
            flowLayerStack.PushLayer( pauseLayer );
        }

        /// <summary>
        /// Adds a time modifier causing the game to pause to near zero.
        /// </summary>
        public void AddPauseTimeModifier( object caller )
        {
            // Modifiers are keyed per caller, so each caller must remove its own with
            // RemovePauseTimeModifier.
            timeService.AddTimeModifier( caller, SAFE_PAUSE_TIMESCALE );
        }

        /// <summary>
        /// Removes the time modifier causing the pause.
        /// </summary>
        public void RemovePauseTimeModifier( object caller )
        {
            timeService.RemoveTimeModifier( caller );
        }

        public void EnableInteraction()
        {
            isInteractive = true;
            // Getting interaction back means the pause layer is no longer on top, so pushing it is
            // allowed again.
            isLayerPushed = false;
            RemovePauseTimeModifier( this );
        }

        public void DisableInteraction()
        {
            isInteractive = false;
            AddPauseTimeModifier( this );
        }

        private void HandleOnRunnerDied( RunnerDiedEvent evt )
        {
            // A death blocks pausing until the next RunnerSpawnedEvent or RunnerEndEvent clears
            // it.
            isInDeadState = true;
        }

        private void HandleOnRunnerEnd( RunnerEndEvent evt )
        {
            isInDeadState = false;
        }

        private void HandleOnRunnerSpawned( RunnerSpawnedEvent evt )
        {
            isInDeadState = false;
        }
    }
}
