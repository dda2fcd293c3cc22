/*
 * The objectives a scheduler hands out, kept in a data packet with the identifiers already claimed.
 * The collection tracks its objectives, passes on when one is created, progresses, is completed or
 * is claimed, tells the scheduler of each completion and claim, and asks it for new objectives
 * whenever the scheduler answers that it has some.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Data;

namespace Objectives
{
	public class ObjectiveCollection : IObjectiveCollection
	{
		private const string OBJECTIVES = "objectives";
		private const string CLAIMED = "claimed";

		public event Action<Objective> OnObjectiveCompleted = a => { };
		public event Action<Objective> OnObjectiveClaimed = a => { };
		public event Action<Objective> OnObjectiveCreated = a => { };
		public event Action<Objective, float> OnObjectiveProgress = (a, b) => { };

		private readonly DataPacket data;
		private readonly LocalDataManager localDataManager;
		private readonly List<Objective> objectives = new List<Objective>();
		/// <summary>
		/// Starts true, so objectives loaded or created before any StopTracking are tracked at
		/// once.
		/// </summary>
		private bool tracking = true;

		public ObjectiveCollection(IObjectiveScheduler scheduler, DataPacket data, LocalDataManager localDataManager)
		{
			CurrentScheduler = scheduler;
			this.data = data;
			this.localDataManager = localDataManager;
			// Saved objectives are restored first; Refresh then asks the scheduler for more and
			// saves.
			foreach (var saved in data.GetDataContainerArray(OBJECTIVES, new DataContainer[0]))
			{
				Add(Objective.Load(saved));
			}
			Refresh();
		}

		public IObjectiveScheduler CurrentScheduler { get; private set; }

		public IEnumerable<Objective> CurrentObjectives
		{
			get { return objectives; }
		}

		/// <summary>
		/// A copy is returned, so changing it leaves the packet untouched; changes must be written
		/// back with data.Set.
		/// </summary>
		private List<int> ClaimedIds
		{
			get { return new List<int>(data.GetIntArray(CLAIMED) ?? new int[0]); }
		}

		public void ForceReset()
		{
			// Objectives stop tracking before they are dropped, then the claimed list and
			// scheduler are reset and new objectives requested.
			objectives.ForEach(o => o.SetTracking(false));
			objectives.Clear();
			data.Set(CLAIMED, new int[0]);
			CurrentScheduler.ForceReset();
			Refresh();
		}

		public void StopTracking()
		{
			tracking = false;
			objectives.ForEach(o => o.SetTracking(false));
			Save();
		}

		public void ResumeTracking()
		{
			tracking = true;
			objectives.ForEach(o => o.SetTracking(true));
		}

		private void Add(Objective objective)
		{
			objectives.Add(objective);
			// The collection passes on an objective's progress and handles its completion and
			// claim; tracking follows the collection's current state.
			objective.ProgressEvent += (o, progress) => OnObjectiveProgress(o, progress);
			objective.CompletedEvent += HandleCompleted;
			objective.ClaimedEvent += HandleClaimed;
			objective.SetTracking(tracking);
		}

		private void Refresh()
		{
			// The scheduler gets a copy of the list, so it cannot change the collection's own
			// list.
			foreach (var specification in CurrentScheduler.GetNextObjectives(new List<Objective>(objectives), ClaimedIds))
			{
				var objective = Objective.Create(specification);
				Add(objective);
				OnObjectiveCreated(objective);
			}
			Save();
		}

		private void HandleCompleted(Objective objective)
		{
			OnObjectiveCompleted(objective);
			// New objectives are requested only when the scheduler returns true; the collection is
			// saved either way.
			if (CurrentScheduler.ObjectiveCompleted(objective))
			{
				Refresh();
			}
			Save();
		}

		private void HandleClaimed(Objective objective)
		{
			objectives.Remove(objective);
			// The claimed id is appended, e.g. claimed [3, 5] and objective 7 become [3, 5, 7].
			data.Set(CLAIMED, ClaimedIds.Concat(new[] { objective.UniqueIdentifier }).ToArray());
			OnObjectiveClaimed(objective);
			if (CurrentScheduler.ObjectiveClaimed(objective))
			{
				Refresh();
			}
			Save();
		}

		private void Save()
		{
			// Only objectives still in the list are stored, so a claimed objective leaves the
			// saved data and remains only as its id.
			data.Set(OBJECTIVES, objectives.Select(o => o.SaveData.Container).ToArray());
			localDataManager.Save(data);
		}
	}
}
