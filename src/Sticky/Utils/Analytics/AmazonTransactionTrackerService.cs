/*
 * Subscribes at construction to successful store transactions and, for each one, sends a
 * "TransactionSuccess" analytics event with the transaction's identifier and the run counter's
 * current count.
 */
using UnityEngine;
using MelriLor.Analytics;
using Sticky.Utils.Services;

namespace Sticky.Utils.Analytics
{
	public class AmazonTransactionTrackerService : BasicRunnableService
	{
		GalvaVik.RunCountService runCounter;

		public AmazonTransactionTrackerService( AmazonAnalyticsService awsService, GlobalEvents globalEvents, GalvaVik.RunCountService runCounter )
		{
			this.runCounter = runCounter;
			globalEvents.Subscribe<Store.TransactionSuccesfulEvent>( OnSuccess, false );
		}

		void OnSuccess( Store.TransactionSuccesfulEvent evt )
		{
			AnalyticEvent analyticEvent = new AnalyticEvent( "TransactionSuccess" );
			analyticEvent.Add( "identifier", evt.Transaction.Identifier );
			// The count is read when the event fires, so it reflects the runs played up to this
			// purchase.
			analyticEvent.Add( "runs", runCounter.Count );
			analyticEvent.Send();
		}
	}
}
