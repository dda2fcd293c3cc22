/*
 * While active, pushes the GameOverLayerTutorial canvas on the first Lose from the channel, then
 * ignores further Lose events until deactivated and activated again. RegisterCommunicationChannel
 * must run before activation, since it supplies the dispatcher that OnActivate subscribes to.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class StartTutorialRetryLayerOnLoseAction : FlowAction, ICommunicant, ILayerStackInteractor
    {
        private const string LAYER_PATH = "GameOverLayerTutorial";

        private FlowLayerStack flowStack;
        private IEventDispatcher eventDispatcher;
        private ResourceHandle<FlowCanvas> layerResource;

        private bool active;

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            flowStack = flowLayerStack;
        }

        public void RegisterCommunicationChannel(IEventDispatcher dispatcher)
        {
            eventDispatcher = dispatcher;

            layerResource = ResourceHandle.Load<FlowCanvas>(LAYER_PATH);
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            eventDispatcher.Subscribe<Lose>(OnLose);
            active = true;
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            eventDispatcher.Unsubscribe<Lose>(OnLose);
            active = false;
        }

        private void OnLose(Lose evt)
        {
            if (!active) return;

            // Cleared before the push, so repeated Lose events cannot push the layer twice.
            active = false;
            flowStack.PushLayer(layerResource.Value);
        }
    }
}
