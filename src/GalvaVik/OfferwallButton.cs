/*
 * Opens the offerwall from a button. Start takes the AdManager from the service locator and makes
 * the button interactive only if an offerwall was available at that moment. A click pushes a dim
 * layer onto the registered flow stack and shows the wall. The return callback restarts the
 * incentivised-ad availability check and removes the dim layer again.
 */
using System.Collections.Generic;
using Ads;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;

namespace GalvaVik
{
    public class OfferwallButton : MonoBehaviour, ILayerStackInteractor
    {
        [SerializeField] MazeRunner.UIElement button;
        [SerializeField] FlowCanvas dimCanvas;
        AdManager adManager;

        protected FlowLayerStack flowLayerStack;

        private Stack<FlowLayer> dimStack = new Stack<FlowLayer>();

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) {
            this.flowLayerStack = flowLayerStack;
        }

        protected void Start()
        {
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            adManager = serviceLocator.Get<AdManager>();

            button.Get<StickyButton>().Subscribe(OnClick);
            // Availability is read once here; the button is not updated later if it changes.
            button.Get<StickyButton>().SetInteractive(adManager.OfferWallAvailable);
        }

        private void OnClick()
        {
            SetInput(false);
            adManager.ShowOfferWall(OnComeBack);
        }

        private void OnComeBack(bool success, string name, int amount)
        {
            adManager.BeginCheckAvailabilityIncentivisedAd();
            SetInput(true);
        }

        private void SetInput(bool enable)
        {
            if (enable)
            {
                if (dimStack.Count > 0)
                {
                    FlowLayer dimLayer = dimStack.Pop();
                    flowLayerStack.RemoveLayer(dimLayer);
                }
            }
            else
            {
                FlowLayer dimLayer = flowLayerStack.PushLayer(dimCanvas);
                dimStack.Push(dimLayer);
            }
        }
    }
}
