/*
 * Builds the Amazon flow-state tracker, taking the Amazon analytics service and the global event
 * bus from the service locator.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Analytics {
	public class AmazonFlowStateTrackerServiceFactory : IServiceFactory<AmazonFlowStateTrackerService> {

		public AmazonFlowStateTrackerService Construct(IServiceLocator serviceLocator) {
			var analytics = serviceLocator.Get<AmazonAnalyticsService>();
			var globalEvents = serviceLocator.Get<GlobalEvents>();

			return new AmazonFlowStateTrackerService(analytics, globalEvents);
		}
	}
}
