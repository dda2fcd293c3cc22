/*
 * The daily objective: once a day, when none is open, one of the current stage's objectives is
 * given again as a daily one (its custom data says isDaily). It is awarded and claimed as soon as it
 * is completed. ForceReset drops the open one and gives a new one at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Objectives;
using SLinq;
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace MazeRunner
{
	/// <summary>
	/// Wraps an ObjectiveCollection around a private scheduler that it queries for new objectives.
	/// The scheduler keeps the date of the last daily objective in the data packet under the day
	/// key. That stamp alone decides whether another one is handed out on the same day.
	/// </summary>
	public class DailyObjectiveScheduler : ObjectiveCollection, IService
	{
		public DailyObjectiveScheduler(StageService stageService, DataPacket data, LocalDataManager localDataManager)
			: base(new Scheduler(stageService, data), data, localDataManager)
		{
		}

		private class Scheduler : IObjectiveScheduler
		{
			private const string DAY = "day";

			private readonly StageService stageService;
			private readonly DataPacket data;

			public Scheduler(StageService stageService, DataPacket data)
			{
				this.stageService = stageService;
				this.data = data;
			}

			public List<ObjectiveSpecification> GetNextObjectives(List<Objective> currentObjectives, List<int> claimedIds)
			{
				var next = new List<ObjectiveSpecification>();
				// This is the local date as fixed-format text, compared by plain string equality
				// with the stored stamp.
				var today = DateTime.Today.ToString("yyyy-MM-dd");
				if (currentObjectives.Count == 0 && data.GetString(DAY, null) != today)
				{
					// The stamp is written before the objective is built, so later calls on the
					// same day return an empty list.
					data.Set(DAY, today);
					var specification = stageService.CurrentStage.objectives.Random();
					// The stage's custom table is copied before isDaily is added, so the stage's
					// own specification is never marked daily; a null table becomes an empty one.
					next.Add(new ObjectiveSpecification
					{
						objective = specification.objective,
						totalValue = specification.totalValue,
						reward = specification.reward,
						custom = new Hashtable(specification.custom ?? new Hashtable()) { { "isDaily", true } },
						UniqueIdentifier = specification.UniqueIdentifier
					});
				}
				return next;
			}

			public bool ObjectiveCompleted(Objective completedObjective)
			{
				completedObjective.Award();
				completedObjective.Claim();
				return false;
			}

			public bool ObjectiveClaimed(Objective claimedObjective)
			{
				return true;
			}

			public void ForceReset()
			{
				// An empty stamp never equals today's date text, so the next GetNextObjectives
				// call with no open objective gives a new one.
				data.Set(DAY, string.Empty);
			}

			public IEnumerable<ObjectiveSpecification> AllSpecifications()
			{
				return stageService.CurrentStage.objectives;
			}

			public ObjectiveSpecification GetSpecificationForObjective(int uniqueIdentifier)
			{
				return stageService.CurrentStage.objectives.Find(specification => specification.UniqueIdentifier == uniqueIdentifier);
			}
		}
	}

	public class DailyObjectiveSchedulerFactory : IServiceFactory<DailyObjectiveScheduler>
	{
		public DailyObjectiveScheduler Construct(IServiceLocator serviceLocator)
		{
			var localDataManager = serviceLocator.Get<LocalDataManager>();
			return new DailyObjectiveScheduler(serviceLocator.Get<StageService>(), localDataManager.GetDataPacket("daily_objectives"), localDataManager);
		}
	}
}
