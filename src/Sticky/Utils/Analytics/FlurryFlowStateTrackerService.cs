/*
 * Times each flow state in Flurry. Activation starts a timed event named after the state, and
 * deactivation ends the event with that same name. The pair only closes when the state's DebugName
 * is the same both times.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Flow;
using UnityEngine;

namespace Sticky.Utils.Analytics {
	public class FlurryFlowStateTrackerService : BasicRunnableService {
		
		private FlurryAnalyticsService flurryAnalytics;
		
		public FlurryFlowStateTrackerService(FlurryAnalyticsService flurryAnalytics, GlobalEvents globalEvents, CoroutineService coroutines) {
			
			this.flurryAnalytics = flurryAnalytics;

			globalEvents.Subscribe<FlowStateBecameActiveEvent>(OnStateActive);
			globalEvents.Subscribe<FlowStateBecameInactiveEvent>(OnStateInactive);
		}
		
		/*
		 * Event Handlers
		 */
		private void OnStateActive(FlowStateBecameActiveEvent evt)
		{
			flurryAnalytics.StartTimedEvent(evt.State.DebugName());
		}
		
		private void OnStateInactive(FlowStateBecameInactiveEvent evt)
		{
			flurryAnalytics.EndTimedEvent(evt.State.DebugName());
		}
	}
}
