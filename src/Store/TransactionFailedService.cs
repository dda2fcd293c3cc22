/*
 * Keeps the last transaction that failed, as the wallet announced it, so the screens that help the
 * player out (buy the missing currency, or buy out the shortfall with gems) know what was wanted
 * and what was missing, and opens the one that helps on the scene's layer stack: the popup that
 * sells a missing currency (one the store has offers of), or the buy-out of missing parts priced
 * in gems. A failure that neither can help (a missing unlock, an unpaid in-app purchase) opens none.
 */
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;

namespace Store
{
	public class TransactionFailedService : IService
	{
		private readonly Catalog catalog;
		private readonly CommodityConversionService conversion;

		public TransactionFailedService(GlobalEvents globalEvents, Catalog catalog, CommodityConversionService conversion)
		{
			this.catalog = catalog;
			this.conversion = conversion;
			globalEvents.Subscribe<TransactionFailedEvent>(OnTransactionFailed, true);
		}

		public TransactionFailedEvent LastFailedEvent { get; private set; }

		public TransactionFailedEvent Peek()
		{
			return LastFailedEvent;
		}

		public IEnumerable<CommodityQuantity> GetMissingQuantities(TransactionFailedEvent failedEvent)
		{
			return failedEvent.error.GetErrorObjectsOfType<Errors.NotEnoughCommodityError>().Select(error => error.MissingQuantity);
		}

		private void OnTransactionFailed(TransactionFailedEvent failedEvent)
		{
			LastFailedEvent = failedEvent;
			List<CommodityQuantity> missing = GetMissingQuantities(failedEvent).ToList();
			if (missing.Any() && missing.All(quantity => catalog.FindTransactions(new Tag(quantity.Type.Identifier), Tags.StoreTag).Any()))
			{
				Push("PopupNotEnoughCurrency");
			}
			else if (missing.Any() && missing.All(quantity => conversion.ConvertToGems(quantity).Quantity > 0f))
			{
				Push("BuyoutWithGemsScreen");
			}
		}

		private static void Push(string canvas)
		{
			// The main scene holds the game's one layer stack.
			Object.FindObjectOfType<FlowLayerStack>().PushLayer(ResourceHandle.Load<FlowCanvas>(canvas).Value);
		}
	}

	public class TransactionFailedServiceFactory : IServiceFactory<TransactionFailedService>
	{
		public TransactionFailedService Construct(IServiceLocator serviceLocator)
		{
			return new TransactionFailedService(serviceLocator.Get<GlobalEvents>(), serviceLocator.Get<Catalog>(), serviceLocator.Get<CommodityConversionService>());
		}
	}
}
