/*
 * What the in-app store tells about a purchase, attached to the transaction's result for analytics.
 */
namespace Store
{
	/// <summary>
	/// Read-only holders, each wrapping one fact about an in-app purchase, attached to a
	/// TransactionResult through AddMetaData. After a paid purchase the wrapper attaches the
	/// identifier and receipt holders.
	/// </summary>
	public class IAPIdentifierMetaData
	{
		public readonly string Identifier;

		public IAPIdentifierMetaData(string identifier)
		{
			Identifier = identifier;
		}
	}

	public class IAPCategoryMetaData
	{
		public readonly string Category;

		public IAPCategoryMetaData(string category)
		{
			Category = category;
		}
	}

	public class IAPCurrencyCodeMetaData
	{
		public readonly string CurrencyCode;

		public IAPCurrencyCodeMetaData(string currencyCode)
		{
			CurrencyCode = currencyCode;
		}
	}

	public class IAPFormattedPriceMetaData
	{
		public readonly string FormattedPrice;

		public IAPFormattedPriceMetaData(string formattedPrice)
		{
			FormattedPrice = formattedPrice;
		}
	}

	public class IAPPriceMetaData
	{
		public readonly float Price;

		public IAPPriceMetaData(float price)
		{
			Price = price;
		}
	}

	public class IAPReceiptMetaData
	{
		public readonly string Receipt;

		/// <summary>
		/// The receipt string is kept as the billing callback returned it.
		/// </summary>
		public IAPReceiptMetaData(string receipt)
		{
			Receipt = receipt;
		}
	}

	public class IAPVerifiedMetaData
	{
		public readonly bool Verified;

		public IAPVerifiedMetaData(bool verified)
		{
			Verified = verified;
		}
	}
}
