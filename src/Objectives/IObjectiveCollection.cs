/*
 * Holds the current objectives and their scheduler, and raises events when an objective is
 * created, makes progress, is completed or is claimed. Tracking can be stopped and resumed, and
 * the whole collection can be force-reset.
 */
using System;
using System.Collections.Generic;

namespace Objectives
{
	public interface IObjectiveCollection
	{
		IObjectiveScheduler CurrentScheduler { get; }

		event Action<Objective> OnObjectiveCompleted;
		event Action<Objective> OnObjectiveClaimed;
		event Action<Objective> OnObjectiveCreated;

		event Action<Objective, float> OnObjectiveProgress;
		IEnumerable<Objective> CurrentObjectives { get; }

		void ForceReset ();

		void StopTracking();
		void ResumeTracking();
	}
}
