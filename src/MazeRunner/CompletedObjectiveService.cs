/*
 * Queues what happens to the stage and daily objectives for the HUD to show in turn: objectives
 * created, objectives that made progress (each at most once until taken) and objectives completed.
 * A getter takes the oldest entry of its queue and keeps the rest; asked not to keep them, it takes
 * the newest entry and empties the queue.
 */
using System.Collections.Generic;
using Objectives;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class CompletedObjectiveService : IService
	{
		private readonly List<Objective> completed = new List<Objective>();
		private readonly List<Objective> created = new List<Objective>();
		private readonly List<Objective> progressed = new List<Objective>();

		public CompletedObjectiveService(params IObjectiveCollection[] collections)
		{
			foreach (var collection in collections)
			{
				collection.OnObjectiveCompleted += completed.Add;
				collection.OnObjectiveCreated += created.Add;
				collection.OnObjectiveProgress += (objective, progress) =>
				{
					if (!progressed.Contains(objective))
					{
						progressed.Add(objective);
					}
				};
			}
		}

		public void ClearQueues()
		{
			completed.Clear();
			created.Clear();
			progressed.Clear();
		}

		public Objective TryGetCompleted()
		{
			return TryGetCompleted(true);
		}

		public Objective TryGetCompleted(bool keepQueued)
		{
			return TryGet(completed, keepQueued);
		}

		public Objective TryGetCreated()
		{
			return TryGetCreated(true);
		}

		public Objective TryGetCreated(bool keepQueued)
		{
			return TryGet(created, keepQueued);
		}

		public Objective TryGetProgress()
		{
			return TryGetProgress(true);
		}

		public Objective TryGetProgress(bool keepQueued)
		{
			return TryGet(progressed, keepQueued);
		}

		private static Objective TryGet(List<Objective> queue, bool keepQueued)
		{
			if (queue.Count == 0)
			{
				return null;
			}
			var objective = keepQueued ? queue[0] : queue[queue.Count - 1];
			if (keepQueued)
			{
				queue.RemoveAt(0);
			}
			else
			{
				queue.Clear();
			}
			return objective;
		}
	}

	public class CompletedObjectiveServiceFactory : IServiceFactory<CompletedObjectiveService>
	{
		public CompletedObjectiveService Construct(IServiceLocator serviceLocator)
		{
			return new CompletedObjectiveService(serviceLocator.Get<StageObjectiveService>(), serviceLocator.Get<DailyObjectiveScheduler>());
		}
	}
}
