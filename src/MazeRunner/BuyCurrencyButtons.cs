/*
 * Wires the two hard currency buttons to open the same currency store layer. Each click first
 * records a desired quantity of one hard currency with the desired-commodity service, then pushes
 * the store canvas. The layer stack comes from RegisterFlowLayerStack and the service is fetched
 * in Start, so both must be set before a click.
 */
using UnityEngine;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Store;
using Sticky.Utils;

namespace MazeRunner
{
    public class BuyCurrencyButtons : MonoBehaviour, ILayerStackInteractor
    {
        [SerializeField]
        private UIElement softCurrencyButton;
        [SerializeField]
        private UIElement hardCurrencyButton;
		[SerializeField]
		private UIElement hardCurrencyButtonExtended;
		[SerializeField]
		private FlowCanvas buyCurrencyStoreCanvas;

        /// <summary>
        /// Resolves the StickyButton through the UIElement on each access rather than caching it.
        /// </summary>
        private UnityEngine.UI.Button HardCurrencyButton
        {
            get { return this.hardCurrencyButton.Get<StickyButton>(); }
        }
		
		private UnityEngine.UI.Button HardCurrencyButtonExtended
		{
			get { return this.hardCurrencyButtonExtended.Get<StickyButton>(); }
		}

        private FlowLayerStack flowLayerStack;
		private LatestDesiredCommodityService ldcService;
		
		public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
		{
			this.flowLayerStack = flowLayerStack;
		}
		
        private void Start()
        {
			ldcService = ServiceLocator.Instance.Get<LatestDesiredCommodityService>();
			
            HardCurrencyButton.onClick.AddListener(OpenHardCurrencyStore);
            HardCurrencyButtonExtended.onClick.AddListener(OpenHardCurrencyStore);
        }

        private void OpenHardCurrencyStore()
        {
			// The desired quantity is recorded before the store layer is pushed, so it is already
			// set when the canvas opens.
			ldcService.SetDesiredCommodityQuantity(new CommodityQuantity(Commodities.HardCurrency, 1));
			flowLayerStack.PushLayer(buyCurrencyStoreCanvas);
        }
    }
}
