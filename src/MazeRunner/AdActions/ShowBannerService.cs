/*
 * A runnable service whose running state matches banner visibility, showing the banner on Start
 * and hiding it on Stop. The factory ignores its locator because the constructor fetches the
 * AdManager itself.
 */
using System;
using Ads;
using Sticky.Utils.Services;
using Object = UnityEngine.Object;


namespace MazeRunner.AdActions
{

	public class ShowBannerService : BasicRunnableService
	{
		private AdManager adManager;

		public ShowBannerService()
		{
			this.adManager = ServiceLocator.Instance.Get<AdManager>();
		}

		public override void Start () {
			base.Start ();

			this.adManager.ShowBanner();
		}

		public override void Stop () {
			base.Stop ();

			this.adManager.HideBanner();
		}
	}



	public class ShowBannerServiceFactory : IServiceFactory<ShowBannerService> {
		public ShowBannerService Construct (IServiceLocator serviceLocator) {
			return new ShowBannerService();
		}
	}
}
