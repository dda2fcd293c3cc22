/*
 * Totals the distance run between Start and Stop by summing DistanceRunEvent increments. Start
 * resets the total to 0, and after Stop the last total stays readable until the next Start.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class DistanceTrackerService : BasicRunnableService
	{
		private float distanceRun;
		private GlobalEvents globalEvents;

		public DistanceTrackerService(GlobalEvents globalEvents)
		{
			this.globalEvents = globalEvents;
		}

		public float DistanceRun
		{
			get { return distanceRun; }
		}
		
		public override void Start()
		{
			base.Start();
			
			distanceRun = 0;
			
			globalEvents.Subscribe<DistanceRunEvent>(OnDistance, true);
		}
		
		public override void Stop()
		{
			base.Stop();

			globalEvents.Unsubscribe<DistanceRunEvent>(OnDistance);
		}
		
		private void OnDistance(DistanceRunEvent evt)
		{
			float addedDistance = evt.distanceSinceLastUpdate;
			
			distanceRun += addedDistance;
		}
	}
	
	public class DistanceTrackerServiceFactory : IServiceFactory<DistanceTrackerService>
	{
		public DistanceTrackerService Construct(IServiceLocator serviceLocator)
		{
			// Takes the event hub from the global ServiceLocator instance, not from the locator
			// passed in.
			GlobalEvents globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
			return new DistanceTrackerService(globalEvents);
		}
	}
}
