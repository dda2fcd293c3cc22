/*
 * Keeps the last transaction that failed, as the wallet announced it, so the screens that help the
 * player out (buy the missing currency, or buy out the shortfall with gems) know what was wanted
 * and what was missing.
 */
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Store
{
	public class TransactionFailedService : IService
	{
		public TransactionFailedService(GlobalEvents globalEvents)
		{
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
		}
	}

	public class TransactionFailedServiceFactory : IServiceFactory<TransactionFailedService>
	{
		public TransactionFailedService Construct(IServiceLocator serviceLocator)
		{
			return new TransactionFailedService(serviceLocator.Get<GlobalEvents>());
		}
	}
}
