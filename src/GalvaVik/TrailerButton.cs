/*
 * Shows a watch-trailer button with a one-time gem reward and plays the trailer only after a
 * successful server ping. Awake looks up the services, reads the reward from GameSettings.json,
 * hooks the button and shows the reward badge only while the stored watch count is zero. A click
 * subscribes to the ping result. On success, TryViewTrailer grants gems on the first view only,
 * raises and saves the count, sends an analytics event, plays the movie and hides the badge. On
 * failure, the error canvas is pushed onto the layer stack, so RegisterFlowLayerStack must have
 * been called first.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Flow;
using Sticky.Utils.Analytics;
using Sticky.Utils.Config;
using Sticky.Utils.Data;
using Sticky.Utils.Server;
using Sticky.Utils.Services;
using Sticky.Utils.Localization;
using Sticky.Utils;
using Store;
using System.Collections.Generic;

namespace GalvaVik
{
	public class TrailerButton: MonoBehaviour, ILayerStackInteractor
	{
		public const string PROMO_DATAPACKET_NAME = "promo";
		public const string PROMO_TRAILER_WATCHED_KEY = "timestrailerwatched";
		
		[SerializeField]
		private GameObject hideRoot;
		[SerializeField]
		private Button button;
		[SerializeField]
		private LocalizedText rewardText;
		[SerializeField, Tooltip("The popup canvas to diplay when there is no internet connection.")]
		private FlowCanvas errorCanvas;
		
		private LocalDataManager localDataManager;
		private Wallet wallet;
		private ConfigDataManager configDataManager;
		private float gemReward;
		private IAnalyticsService analyticsService;
		private PingServer pingServer;
		private FlowLayerStack layerStack;
		
		/// <summary>
		/// True once the stored count reaches 1. It decides both whether the badge is shown and
		/// whether a view pays out gems.
		/// </summary>
		private bool TrailerWatched
		{
			get { return TimesTrailerWatched > 0; }
		}
		
		private int TimesTrailerWatched
		{
			get
			{
				// The packet is fetched again on every read, so the count always reflects the
				// latest saved value. A missing key reads as 0.
				var dp = localDataManager.GetDataPacket(PROMO_DATAPACKET_NAME, true);
				return dp.GetInt(PROMO_TRAILER_WATCHED_KEY, 0);					
			}
		}
		
		public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
		{
			this.layerStack = flowLayerStack;
		}
		
		protected void Awake()
		{
			localDataManager = ServiceLocator.Instance.Get<LocalDataManager>();
			wallet = ServiceLocator.Instance.Get<Wallet>();
			configDataManager = ServiceLocator.Instance.Get<ConfigDataManager>();
			analyticsService = ServiceLocator.Instance.Get<AmazonAnalyticsService>();
			pingServer = ServiceLocator.Instance.Get<PingServer>();
			
			var gameSettings = configDataManager.GetHashtableForFileName("GameSettings.json");
			// If the setting is absent the reward is 0, and the badge then reads "+0". A setting
			// of 50 shows "+50" and later grants 50 hard currency.
			gemReward = gameSettings.GetFloat("watchTrailerGemReward", 0f);
			
			button.onClick.AddListener(OnClickWatchTrailerButton);
			
			if(TrailerWatched)
			{
				HideReward();
			}
			else
			{
				ShowReward();
			}
		}
		
		private void ShowReward()
		{
			rewardText.UpdateText(new UnlocalizedStringItem("+" + gemReward, StringItem.Effect.NoEffect));
			hideRoot.SetActive(true);
		}
		
		private void HideReward()
		{
			hideRoot.SetActive(false);
		}
		
		private void OnClickWatchTrailerButton()
		{
			CheckInternetConnection();
		}
		
		private void CheckInternetConnection()
		{
			// Removing before adding keeps a single subscription when the button is clicked again
			// before the ping returns, so one result starts the trailer once.
			pingServer.PingCompletedEvent -= OnPingCompleted;
			pingServer.PingCompletedEvent += OnPingCompleted;
			pingServer.Ping();
		}
		
		private void TryViewTrailer()
		{
			// Gems are paid only on the first view, but the count below grows on every view.
			if(!TrailerWatched)
			{
				var commodityQuantity = new CommodityQuantity(Commodities.HardCurrency, gemReward);
				wallet.AddCommodityQuantity(commodityQuantity);
			}
			
			var dp = localDataManager.GetDataPacket(PROMO_DATAPACKET_NAME, true);
			// Example: a stored count of 2 is saved as 3. The analytics event then reads the
			// packet again and reports 3 as the iteration.
			dp.Set(PROMO_TRAILER_WATCHED_KEY, TimesTrailerWatched + 1);
			localDataManager.Save(dp);
			
			analyticsService.SendEvent("Promo_WatchedTrailer", new Dictionary<string, System.IConvertible>
			{
				{ "iteration", TimesTrailerWatched },
			});
			
			ShowTrailer();
			HideReward();
		}
		
		private void OnPingCompleted(PingServer instance, bool success, double serverTime)
		{
			// Unsubscribing here means later pings on the shared PingServer no longer reach this
			// button.
			pingServer.PingCompletedEvent -= OnPingCompleted;
			
			if(success)
			{
				TryViewTrailer();
			}
			else
			{
				layerStack.PushLayer(errorCanvas);
			}
		}
		
		protected void OnDestroy()
		{
			if(pingServer != null)
			{
				pingServer.PingCompletedEvent -= OnPingCompleted;
			}
		}
		
		private void ShowTrailer()
		{
			var url = new LocalizedStringItem("marketing", "trailer_url_android", StringItem.Effect.NoEffect);
			// The trailer address comes from the "marketing" localization table. The two casts
			// turn the localized item into a plain string for playback.
			Handheld.PlayFullScreenMovie((string)(StringItem)url);
		}
	}
}
