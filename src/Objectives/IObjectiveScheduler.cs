/*
 * Picks the next objective specifications from the current objectives and the ids already claimed.
 * It records completion and claiming, each with a boolean result, lists every specification and
 * looks one up by the objective's unique identifier.
 */
using System;
using System.Collections.Generic;

namespace Objectives
{
	public interface IObjectiveScheduler
	{
		List<ObjectiveSpecification> GetNextObjectives (List<Objective> currentObjectives, List<int> claimedIds);
		
		bool ObjectiveClaimed (Objective claimedObjective);
		bool ObjectiveCompleted (Objective completedObjective);
		
		void ForceReset ();
		
		IEnumerable<ObjectiveSpecification> AllSpecifications ();

		ObjectiveSpecification GetSpecificationForObjective(Int32 uniqueIdentifier);
	}
}
