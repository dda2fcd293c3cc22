/*
 * What the result screen shows of the last run's objectives. Started with the run, it takes the state
 * of every stage and daily objective, and of each one created during the run, with the stage it
 * belongs to; stopped, it takes the state each ended in. It lists the objectives that progressed.
 */
using System.Collections.Generic;
using System.Linq;
using Objectives;
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class ObjectiveProgressionHistoryService : BasicRunnableService
	{
		public class ObjectiveStateProgress
		{
			public Objective Objective { get; set; }
			public int StageIndex { get; set; }
			public ObjectiveState StartState { get; set; }
			public ObjectiveState EndState { get; set; }
		}

		private readonly StageService stageService;
		private readonly IObjectiveCollection[] collections;
		private readonly List<ObjectiveStateProgress> progressions = new List<ObjectiveStateProgress>();

		public ObjectiveProgressionHistoryService(StageService stageService, params IObjectiveCollection[] collections)
		{
			this.stageService = stageService;
			this.collections = collections;
		}

		public IEnumerable<ObjectiveStateProgress> ObjectiveProgressions
		{
			get { return progressions.Where(p => p.EndState.Progress > p.StartState.Progress); }
		}

		public override void Start()
		{
			base.Start();
			progressions.Clear();
			foreach (var collection in collections)
			{
				collection.CurrentObjectives.ToList().ForEach(Record);
				collection.OnObjectiveCreated += Record;
			}
		}

		public override void Stop()
		{
			base.Stop();
			foreach (var collection in collections)
			{
				collection.OnObjectiveCreated -= Record;
			}
			progressions.ForEach(p => p.EndState = Snapshot(p.Objective));
		}

		public void ClearDailyObjectives()
		{
			progressions.RemoveAll(p => p.StartState.CustomData.GetBool("isDaily", false));
		}

		private void Record(Objective objective)
		{
			progressions.Add(new ObjectiveStateProgress
			{
				Objective = objective,
				StageIndex = stageService.CurrentStage.StageIndex,
				StartState = Snapshot(objective)
			});
		}

		private static ObjectiveState Snapshot(Objective objective)
		{
			var copy = DataContainerJSONSerializer.Deserialize(DataContainerJSONSerializer.Serialize(objective.SaveData.Container));
			return new ObjectiveState(Objective.Load(copy));
		}
	}

	public class ObjectiveProgressionHistoryServiceFactory : IServiceFactory<ObjectiveProgressionHistoryService>
	{
		public ObjectiveProgressionHistoryService Construct(IServiceLocator serviceLocator)
		{
			return new ObjectiveProgressionHistoryService(serviceLocator.Get<StageService>(),
				serviceLocator.Get<StageObjectiveService>(), serviceLocator.Get<DailyObjectiveScheduler>());
		}
	}
}
