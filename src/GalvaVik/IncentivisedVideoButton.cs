/*
 * Drives a rewarded-video button: Start fetches the AdManager from the service locator, starts an
 * availability check and wires the click. A click either plays the video behind a dim layer or,
 * when no ad is ready, pushes the no-video canvas. The video result and the closing of that canvas
 * both restart the availability check and re-enable the button. RegisterFlowLayerStack must run
 * before a click, since both branches push onto that stack.
 */
using System.Collections.Generic;
using Ads;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;

namespace GalvaVik
{
    public class IncentivisedVideoButton : MonoBehaviour, ILayerStackInteractor
    {
        [SerializeField] MazeRunner.UIElement button;
        [SerializeField] FlowCanvas dimCanvas;
        [SerializeField] FlowCanvas noVideoCanvas;

        AdManager adManager;

        protected FlowLayerStack flowLayerStack;

        /// <summary>
        /// Holds the dim layers pushed by SetInput(false), so each SetInput(true) removes only the
        /// most recent one; with none pushed it does nothing.
        /// </summary>
        private Stack<FlowLayer> dimStack = new Stack<FlowLayer>();

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack) {
            this.flowLayerStack = flowLayerStack;
        }

        protected void Start()
        {
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            adManager = serviceLocator.Get<AdManager>();
            adManager.BeginCheckAvailabilityIncentivisedAd();

            button.Get<StickyButton>().Subscribe(OnClick);
            button.Get<StickyButton>().SetInteractive(true);
        }

        private void OnClick()
        {
            bool adAvailable = adManager.IncentivisedAdAvailable;
            if (adAvailable){
                SetInput(false);
                adManager.PlayVideoForCurrency(OnIncentivisedVideoResult, true);
            } else
            {
                FlowLayer noVideoLayer = flowLayerStack.PushLayer(noVideoCanvas);
                noVideoLayer.FlowLayerClosed += OnNoVideoLayerClosed;
            }
        }

        /// <summary>
        /// Runs whatever the outcome; success, name and amount are not read here.
        /// </summary>
        private void OnIncentivisedVideoResult(bool success, string name, int amount)
        {
            adManager.BeginCheckAvailabilityIncentivisedAd();
            button.Get<StickyButton>().SetInteractive(true);
            SetInput(true);
        }

        private void OnNoVideoLayerClosed(FlowLayer errorLayer)
        {
            adManager.BeginCheckAvailabilityIncentivisedAd();
            button.Get<StickyButton>().SetInteractive(true);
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
