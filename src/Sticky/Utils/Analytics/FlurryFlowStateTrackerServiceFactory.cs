/*
 * Builds the Flurry flow-state tracker from the located Flurry analytics service, global event bus
 * and coroutine service, passing the events before the coroutines.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Analytics {
	public class FlurryFlowStateTrackerServiceFactory : IServiceFactory<FlurryFlowStateTrackerService> {
		
		public FlurryFlowStateTrackerService Construct(IServiceLocator serviceLocator) {
			var flurry = serviceLocator.Get<FlurryAnalyticsService>();
			var coroutines = serviceLocator.Get<CoroutineService>();
			var globalEvents = serviceLocator.Get<GlobalEvents>();
			return new FlurryFlowStateTrackerService(flurry, globalEvents, coroutines);
		}
	}
}
