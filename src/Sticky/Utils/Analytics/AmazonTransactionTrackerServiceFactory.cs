/*
 * Builds the Amazon transaction tracker from three located services: the Amazon analytics service,
 * the global event bus and the run-count service, passed to its constructor in that order.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

using Store;

using GalvaVik;

namespace Sticky.Utils.Analytics
{	
	public class AmazonTransactionTrackerServiceFactory : IServiceFactory<AmazonTransactionTrackerService>{

		public AmazonTransactionTrackerService Construct(IServiceLocator serviceLocator)
		{
			var analytics = serviceLocator.Get<AmazonAnalyticsService>();
			var globalEvents = serviceLocator.Get<GlobalEvents>();
			var runCountSer = serviceLocator.Get<RunCountService>();
			
			return new AmazonTransactionTrackerService(analytics, globalEvents, runCountSer);
		}
	}
}
