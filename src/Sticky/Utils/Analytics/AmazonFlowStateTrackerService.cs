/*
 * Reports screen-flow timing. Each state activation sends BeginState with the state's name and
 * restarts a timer. Each deactivation sends EndState with the name and the timer's duration. The
 * subscriptions are made in the constructor, so tracking begins as soon as the service is built.
 */
using System;

using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

using UnityEngine;

using MelriLor.Analytics;

namespace Sticky.Utils.Analytics
{
	/// <summary>
	/// Tracks the current flow state and sends the state and time in state when a 
	/// state change occurs.
	/// </summary>
	public class AmazonFlowStateTrackerService : BasicRunnableService {
		private Timer stateTimer;

		public AmazonFlowStateTrackerService(AmazonAnalyticsService awsService,
		                                     GlobalEvents globalEvents) {
			globalEvents.Subscribe<FlowStateBecameActiveEvent>(OnStateActive);
			globalEvents.Subscribe<FlowStateBecameInactiveEvent>(OnStateInactive);
		}

		/*
		 * Event Handlers
		 */
		private void OnStateActive(FlowStateBecameActiveEvent evt)
		{
			var onState = new AnalyticEvent("BeginState");
			onState.AddString("state", evt.State.DebugName());
			// One timer serves all states, so EndState reports the time since the most recent
			// activation.
			stateTimer = new Timer(0, true);
			
			onState.Send();
		}
		
		private void OnStateInactive(FlowStateBecameInactiveEvent evt)
		{
			var offState = new AnalyticEvent("EndState");
			offState.AddString("state", evt.State.DebugName());
			offState.AddFloat("time", stateTimer.duration);
			offState.Send();
		}
	}
}
