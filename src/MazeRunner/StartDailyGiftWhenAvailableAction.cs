/*
 * On activation, loads the daily gift layer and pushes it onto the registered flow stack the first
 * time any instance activates. wasShown is static and is only ever set true here, so later
 * activations still load the resource but push nothing.
 */
namespace MazeRunner
{
	using UnityEngine;
	using StickyUtils = Sticky.Utils;
	using Sticky.Utils;
	using Sticky.Utils.Services;
	using Sticky.Utils.Flow;

	public class StartDailyGiftWhenAvailableAction : FlowAction, ILayerStackInteractor
	{
		private const string DAILY_GIFT_PATH = "DailyGiftLayer";

		private static bool wasShown = false;

		private bool dailyGiftAvailable { get { return !wasShown; } }

		private FlowLayerStack flowStack;
		private ResourceHandle<FlowCanvas> dailyGiftLayerResource;

		public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
		{
			flowStack = flowLayerStack;
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			dailyGiftLayerResource = StickyUtils.ResourceHandle.Load<FlowCanvas>(DAILY_GIFT_PATH);

			if(dailyGiftAvailable)
			{
				flowStack.PushLayer(dailyGiftLayerResource.Value);
				wasShown = true;
			}
		}
	}


}
