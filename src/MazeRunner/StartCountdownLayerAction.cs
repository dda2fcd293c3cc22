/*
 * A flow action that, on activation, pushes the CountdownLayer canvas onto the registered stack,
 * but only once the current game has had at least one respawn, as counted by GameService.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class StartCountdownLayerAction : FlowAction, ILayerStackInteractor
    {
        private const string BOOSTSALE_LAYER_PATH = "CountdownLayer";

        private FlowLayerStack flowStack;

        private ResourceHandle<FlowCanvas> boostSaleLayerResource;


        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            flowStack = flowLayerStack;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            IServiceLocator locator = ServiceLocator.Instance;
            // GameService.Start resets Respawns to zero, so the layer is skipped on the first life
            // and shown only after a Respawn.
            if(locator.Get<GameService>().Respawns > 0){
                boostSaleLayerResource = ResourceHandle.Load<FlowCanvas>(BOOSTSALE_LAYER_PATH);
                StartLayer(boostSaleLayerResource);
            }
        }

        private void StartLayer(ResourceHandle<FlowCanvas> popupPrefabHandle)
        {
            flowStack.PushLayer(popupPrefabHandle.Value);
        }
    }
}
