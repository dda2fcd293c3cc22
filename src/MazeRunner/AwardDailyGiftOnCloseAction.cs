/*
 * A flow action that, when deactivated, credits the wallet with 100 soft currency and 10 hard
 * currency and then saves local data.
 */
using Store;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class AwardDailyGiftOnCloseAction : FlowAction
	{
		protected override void OnActivate()
		{
			base.OnActivate();
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			ServiceLocator.Instance.Get<Wallet>().AddCommodityQuantity(new CommodityQuantity(Commodities.SoftCurrency, 100f), null);
			ServiceLocator.Instance.Get<Wallet>().AddCommodityQuantity(new CommodityQuantity(Commodities.HardCurrency, 10f), null);
			// Saving after both credits persists the two grants together.
			ServiceLocator.Instance.Get<LocalDataManager>().Save(null);
		}
	}
}
