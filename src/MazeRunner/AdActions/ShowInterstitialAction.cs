/*
 * A flow action that plays a NextRun interstitial when activated and, once playback reports back,
 * sends ToMainMenu through the channel given to RegisterCommunicationChannel.
 */
using Ads;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Flow;



namespace MazeRunner.AdActions
{
	public class ShowInterstitialAction : FlowAction, ICommunicant
	{

		private IEventDispatcher communicationChannel;
		private AdManager	adManager;

		public ShowInterstitialAction(){
			this.adManager = ServiceLocator.Instance.Get<AdManager>();
		}

		protected override void OnActivate () 
		{
			base.OnActivate();
			UnityEngine.Debug.Log(string.Format ("[{0}] OnActivate: adManager.PlayInterstitial ({1}, {2});", GetType (), "VideoType.NextRun", "VideoDone" ));
			this.adManager.PlayInterstitial(VideoType.NextRun, VideoDone);
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
			this.communicationChannel = communicationChannel;
		}

		/// <summary>
		/// The success flag is not read, so a failed ad also leads to the main menu; the channel
		/// must be registered before this callback fires.
		/// </summary>
		void VideoDone( bool success ){
			this.communicationChannel.Invoke( new ToMainMenu( ) );
		}

	}

}
