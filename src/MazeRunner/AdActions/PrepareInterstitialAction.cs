/*
 * A flow action that tells the AdManager, resolved from ServiceLocator.Instance at construction,
 * to prepare an interstitial when activated.
 */
using Ads;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Flow;



namespace MazeRunner.AdActions
{
	public class PrepareInterstitialAction : FlowAction
	{
		private AdManager adManager;
		
		public PrepareInterstitialAction() {
			this.adManager = ServiceLocator.Instance.Get<AdManager>();
		}

		protected override void OnActivate ()
		{
			base.OnActivate ();

			adManager.PrepareInterstitial();
		}

	}

}
