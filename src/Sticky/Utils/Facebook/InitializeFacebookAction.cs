/*
 * Flow action that asks the Facebook SDK initialization service to start. It completes once the
 * callback arrives, whether or not initialization succeeded.
 */
using Logger = Sticky.Utils.Logger;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace Sticky.Utils.Facebook
{
	public class InitializeFacebookAction
		: FlowAction
	{
		protected override void OnActivate()
		{
			base.OnActivate();

			var fb = ServiceLocator.Instance.Get<FacebookSDKInitializationService>();
			fb.Initialize(OnInitCompleted);
		}

		private void OnInitCompleted(bool success)
		{
			ActionCompleted();
		}
	}
}
