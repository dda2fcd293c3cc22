/*
 * While active, handles the first Lose on the channel. If any party character is still alive, the
 * first one becomes the current selection and CharacterSelected is raised; only when none are left
 * is the GameOverLayer pushed. The active flag limits this to one reaction per activation.
 */
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class StartGameoverLayerOnLoseAction : FlowAction, ICommunicant, ILayerStackInteractor
    {
        private const string LAYER_PATH = "GameOverLayer";

        private FlowLayerStack flowStack;

        private PartyService party;

        private IEventDispatcher eventDispatcher;
        private ResourceHandle<FlowCanvas> layerResource;

        private bool active;

        public void RegisterFlowLayerStack( FlowLayerStack flowLayerStack )
        {
            flowStack = flowLayerStack;
        }

        /// <summary>
        /// Registration also fetches the party service and loads the layer, so it must happen
        /// before OnActivate subscribes to the dispatcher.
        /// </summary>
        public void RegisterCommunicationChannel( IEventDispatcher dispatcher )
        {
            IServiceLocator locator = ServiceLocator.Instance;
            party = locator.Get<PartyService>();
            
            eventDispatcher = dispatcher;
            
            layerResource = ResourceHandle.Load<FlowCanvas>( LAYER_PATH );
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            eventDispatcher.Subscribe<Lose>( OnLose );
            active = true;
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            eventDispatcher.Unsubscribe<Lose>( OnLose );
            active = false;
        }

        private void OnLose( Lose evt )
        {
            // Later Lose events are ignored until the action is deactivated and activated again.
            if ( !active ) return;

            active = false;

            // A living character means play continues with a new selection instead of ending the
            // game.
            var activeChars = party.LivingCharacters();
            if ( activeChars.Count() > 0 )
            {
                //Hook up new selection
                party.CurrentSelection = activeChars.First();
                eventDispatcher.Invoke<CharacterSelected>( new CharacterSelected() );
            }
            else
            {
                flowStack.PushLayer( layerResource.Value );
            }
        }
    }
}
