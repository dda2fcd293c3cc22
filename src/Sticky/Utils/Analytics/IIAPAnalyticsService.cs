/*
 * Reports one in-app purchase with its product, category, price, localised price, currency code,
 * verification flag and receipt.
 */
namespace Sticky.Utils.Analytics {
	public interface IIAPAnalyticsService {
		void SendIAPEvent (string product_id, string category, float price, string localised_price, string currency_code, bool verified, string receipt);
	}
}
