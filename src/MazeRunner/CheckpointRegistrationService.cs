/*
 * Keeps the set of currently registered checkpoint triggers for other services to count and
 * iterate, such as the distance-to-checkpoint calculation. It is backed by a HashSet, so a second
 * registration stores nothing new and unregistering an absent trigger does nothing. Iteration
 * order is unspecified.
 */
using UnityEngine;
using System.Collections.Generic;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class CheckpointRegistrationService : IService, IEnumerable<CheckpointTrigger>
	{
		private HashSet<CheckpointTrigger> triggers = new HashSet<CheckpointTrigger>();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		public int Count { get { return triggers.Count; } }
		
		public void Register(CheckpointTrigger trigger)
		{
			triggers.Add(trigger);
		}

		public void Unregister(CheckpointTrigger trigger)
		{
			triggers.Remove(trigger);
		}

		/// <summary>
		/// Returns the live set's enumerator; registering or unregistering during iteration makes
		/// its next step throw.
		/// </summary>
		public IEnumerator<CheckpointTrigger> GetEnumerator()
		{
			return triggers.GetEnumerator();
		}
	}
	
	public class CheckpointRegistrationServiceFactory : IServiceFactory<CheckpointRegistrationService>
	{
		public CheckpointRegistrationService Construct(IServiceLocator serviceLocator)
		{
			return new CheckpointRegistrationService();
		}
	}
}
