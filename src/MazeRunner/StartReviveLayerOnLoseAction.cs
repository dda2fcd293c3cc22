/*
 * On the first Lose while active, pushes whichever layer currentPrefab points at: the revive layer
 * at first, and the game-over layer once a TutorialFinishLineEvent has been seen. Because
 * currentPrefab is static, that choice carries over to every instance and every later activation.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    /// <summary>
    /// FlowAction that starts a revive layer when the runner loses.
    /// </summary>
    public class StartReviveLayerOnLoseAction : FlowAction, ICommunicant, ILayerStackInteractor
    {
        private const string REVIVE_LAYER_PATH = "ReviveLayer";
        private const string GAMEOVER_LAYER_PATH = "GameOverLayer";

        private FlowLayerStack flowStack;
        private IEventDispatcher eventDispatcher;
        private CoroutineService coroutineService;

        private ResourceHandle<FlowCanvas> reviveLayerResource;
        private ResourceHandle<FlowCanvas> gameoverLayerResource;

        /// <summary>
        /// Shared by all instances; nothing here switches it back to the revive layer once
        /// OnTutorialFinished has set it to game over.
        /// </summary>
        private static ResourceHandle<FlowCanvas> currentPrefab;

        private bool active;

        public void RegisterFlowLayerStack( FlowLayerStack flowLayerStack )
        {
            flowStack = flowLayerStack;
        }

        public void RegisterCommunicationChannel( IEventDispatcher dispatcher )
        {
            eventDispatcher = dispatcher;
            coroutineService = ServiceLocator.Instance.Get<CoroutineService>();

            reviveLayerResource = ResourceHandle.Load<FlowCanvas>( REVIVE_LAYER_PATH );
            gameoverLayerResource = ResourceHandle.Load<FlowCanvas>( GAMEOVER_LAYER_PATH );

            // Only fills in the revive layer when nothing is stored yet, so a new registration
            // does not undo an earlier switch to game over.
            currentPrefab = currentPrefab ?? reviveLayerResource;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            eventDispatcher.Subscribe<Lose>( OnLose );
            // The finish-line subscription is held only while the action is active; OnDeactivate
            // removes it.
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<TutorialFinishLineEvent>(OnTutorialFinished);
            active = true;
        }

        private void OnTutorialFinished(TutorialFinishLineEvent evt)
        {
            currentPrefab = gameoverLayerResource;
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
            
            eventDispatcher.Unsubscribe<Lose>( OnLose );
            ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<TutorialFinishLineEvent>(OnTutorialFinished);
            // Stops any coroutines started under this action's context.
            coroutineService.StopContext( this );
            active = false;
        }

        private void OnLose( Lose evt )
        {
            if ( !active ) return;

            // Cleared before the push, so a second Lose in the same activation cannot stack
            // another layer.
            active = false;
            StartLayer( currentPrefab );
        }

        private void StartLayer( ResourceHandle<FlowCanvas> popupPrefabHandle)
        {
            flowStack.PushLayer( popupPrefabHandle.Value );
        }
    }
}
