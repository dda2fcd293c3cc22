/*
 * The game's side of the platform's in-app store: it connects to the store's billing with the
 * products the catalogue sells for real money, asks it for prices and purchases, and turns each
 * answer into a transaction result. A paid purchase carries the product and its receipt; a purchase
 * that is not paid, or asked for while the store is unavailable, carries an error and is reported
 * to the whole game as an error event.
 */
using System;
using System.Linq;
using ErrorHandling;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store.Events;

namespace Store.IAP
{
	public class IapWrapper : IIapInterface, IService
	{
		public class NotPaidError
		{
			public readonly string ProductIdentifier;

			public NotPaidError(string productIdentifier)
			{
				ProductIdentifier = productIdentifier;
			}

			public override string ToString()
			{
				return "Purchase of " + ProductIdentifier + " not paid";
			}
		}

		private readonly AppStoreBilling billing;
		private readonly GlobalEvents globalEvents;
		private string[] productIds = new string[0];

		public event Action<string> onProductPurchased = delegate { };

		public IapWrapper(AppStoreBilling billing, GlobalEvents globalEvents)
		{
			this.billing = billing;
			this.globalEvents = globalEvents;
		}

		public bool IsAvailable { get; private set; }

		public bool IsInitializing { get; private set; }

		public void Initialize(string[] productIds, Action callback = null)
		{
			this.productIds = productIds;
			IsInitializing = true;
			billing.Connect(productIds, connected =>
			{
				IsInitializing = false;
				IsAvailable = connected;
				if (callback != null)
				{
					callback();
				}
			});
		}

		public void Reinitialize()
		{
			Initialize(productIds);
		}

		public void ReinitializeStore()
		{
			Reinitialize();
		}

		public string GetPrice(string productIdentifier)
		{
			return billing.GetLocalizedPrice(productIdentifier);
		}

		public void PurchaseProduct(string storeIdentifier, bool consumable, IAPTransactionHandler callback = null)
		{
			if (!IsAvailable)
			{
				Answer(storeIdentifier, new Errors.IAPUnavailableError(), callback);
				return;
			}
			billing.Purchase(storeIdentifier, (paid, receipt) =>
			{
				if (!paid)
				{
					Answer(storeIdentifier, new NotPaidError(storeIdentifier), callback);
					return;
				}
				TransactionResult result = new TransactionResult();
				result.AddMetaData(new IAPIdentifierMetaData(storeIdentifier));
				result.AddMetaData(new IAPReceiptMetaData(receipt));
				onProductPurchased(storeIdentifier);
				if (callback != null)
				{
					callback(storeIdentifier, result);
				}
			});
		}

		// Google Play hands back the products the player owns while the store connects, so there is
		// nothing more to ask for; the answer tells whether the store can be reached.
		public void RestorePurchases(Action<bool> callback = null)
		{
			if (callback != null)
			{
				callback(IsAvailable);
			}
		}

		private void Answer(string storeIdentifier, object error, IAPTransactionHandler callback)
		{
			TransactionResult result = new TransactionResult();
			result.AddError(error);
			globalEvents.Invoke(new ErrorEvent(result));
			if (callback != null)
			{
				callback(storeIdentifier, result);
			}
		}
	}

	public class IapWrapperFactory : IServiceFactory<IapWrapper>
	{
		public IapWrapper Construct(IServiceLocator serviceLocator)
		{
			IapWrapper wrapper = new IapWrapper(new AppStoreBilling(), serviceLocator.Get<GlobalEvents>());
			wrapper.Initialize(serviceLocator.Get<Catalog>().FindTransactions()
				.SelectMany(transaction => transaction.Tiers).SelectMany(tier => tier.GetCosts()).OfType<IAPCost>()
				.Select(cost => cost.Identifier).Distinct().ToArray());
			return wrapper;
		}
	}
}
