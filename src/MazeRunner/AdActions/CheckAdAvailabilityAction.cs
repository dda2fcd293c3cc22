/*
 * A flow action that, on activation, asks the AdManager fetched at construction to begin
 * availability checks for both interstitial and incentivised ads.
 */
using Ads;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Flow;

namespace MazeRunner.AdActions
{
	public class CheckAdAvailabilityAction : FlowAction
	{
		private Ads.AdManager adManager;

		public CheckAdAvailabilityAction() {
			this.adManager = ServiceLocator.Instance.Get<Ads.AdManager>();
		}

		protected override void OnActivate () {
			base.OnActivate();

			this.adManager.BeginCheckAvailabilityInterstitial();
			this.adManager.BeginCheckAvailabilityIncentivisedAd();
		}

	}

}
