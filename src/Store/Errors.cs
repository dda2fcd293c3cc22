/*
 * Why a transaction failed: the buyer lacks some of a commodity (the shortfall is given), the
 * platform's in-app store cannot take payments, or the buyer already owns what it sells.
 */
namespace Store
{
	public static class Errors
	{
		public class NotEnoughCommodityError
		{
			public readonly CommodityQuantity MissingQuantity;

			public NotEnoughCommodityError(CommodityQuantity missingQuantity)
			{
				MissingQuantity = missingQuantity;
			}

			public override string ToString()
			{
				return "Missing " + MissingQuantity;
			}
		}

		public class IAPUnavailableError
		{
			public override string ToString()
			{
				return "IAP unavailable";
			}
		}

		public class AlreadyOwnedError
		{
			public override string ToString()
			{
				return "Already owned";
			}
		}
	}
}
