/*
 * Builds the objective list shown by the base display, drawing on daily, current-stage and
 * upcoming-stage objectives according to an inspector setting. OnEnable fetches the three services
 * and renders at once, and Render can be called again to rebuild. Current and daily objectives are
 * each wrapped in an ObjectiveState. Upcoming objectives are the stage scheduler's remaining
 * specifications, plus the stage's final objective, leaving out any that are already current;
 * matches are made by identifier. Subclasses can override CollectObjectives to post-process the
 * list.
 */
using System.Collections.Generic;
using Objectives;
using Sticky.Models;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class ObjectivesDisplayList : SimpleObjectivesDisplayList
    {
        /// <summary>
        /// The combined modes always concatenate in the same order: daily first, then current, then
        /// upcoming.
        /// </summary>
        private enum Visualization
        {
            Current,
            Upcoming,
            Daily,
            DailyAndCurrent,
            All
        }

        [SerializeField] private Visualization showObjectives;

        private StageService stageService;
        private IObjectiveCollection objectiveService;
        private DailyObjectiveScheduler dailyObjectiveService;

        /// <summary>
        /// Services are looked up here, before the first Render, so calling Render before this
        /// component has been enabled has no services to read.
        /// </summary>
        protected void OnEnable()
        {
            IServiceLocator locator = ServiceLocator.Instance;
            stageService = locator.Get<StageService>();
            objectiveService = locator.Get<StageObjectiveService>();
            dailyObjectiveService = locator.Get<DailyObjectiveScheduler>();

            Render();
        }

        public void Render()
        {
            IList<ObjectiveState> objectives = CollectObjectives();

            Render(objectives);
        }

        protected virtual IList<ObjectiveState> CollectObjectives()
        {
            // The list starts empty, so an unlisted enum value yields an empty list. Single-source
            // cases replace the list, while combined cases append to it.
            List<ObjectiveState> objectives = new List<ObjectiveState>();

            switch(showObjectives)
            {
                case Visualization.Current:
                objectives = GetCurrentObjectiveStates();
                break;
                case Visualization.Upcoming:
                objectives = GetUpcomingObjectiveStates();
                break;
                case Visualization.Daily:
                objectives = GetDailyObjectives();
                break;
                case Visualization.DailyAndCurrent:
                objectives.AddRange(GetDailyObjectives());
                objectives.AddRange(GetCurrentObjectiveStates());
                break;
                case Visualization.All:
                objectives.AddRange(GetDailyObjectives());
                objectives.AddRange(GetCurrentObjectiveStates());
                objectives.AddRange(GetUpcomingObjectiveStates());
                break;
            }

            return objectives;
        }

        private List<ObjectiveState> GetUpcomingObjectiveStates()
        {
            var currentStates = GetCurrentObjectiveStates();
            List<ObjectiveState> states = new List<ObjectiveState>();
            // The cast requires the current scheduler to be a StageProgressionObjectiveScheduler;
            // any other type throws InvalidCastException.
            StageProgressionObjectiveScheduler sched = (StageProgressionObjectiveScheduler) objectiveService.CurrentScheduler;
            foreach(var spec in sched.RemainingObjectives)
            {
                // Leaves out specifications whose objective is already current, so an objective is
                // not listed both as current and as upcoming.
                if (!ContainsState(currentStates, spec))
                {
                    ObjectiveState state = new ObjectiveState(spec);
                    states.Add(state);
                }
            }

            // The stage's final objective is appended last unless it is already among the current
            // objectives.
            if (!ContainsState(GetCurrentObjectiveStates(), stageService.CurrentStage.finalObjective))
            {
                ObjectiveState state = new ObjectiveState(stageService.CurrentStage.finalObjective);
                states.Add(state);
            }
            return states;
        }

        private List<ObjectiveState> GetCurrentObjectiveStates()
        {
            List<ObjectiveState> states = new List<ObjectiveState>();
            foreach (var v in objectiveService.CurrentObjectives)
            {
                ObjectiveState state = new ObjectiveState(v);
                states.Add(state);
            }
            return states;
        }

        private List<ObjectiveState> GetDailyObjectives()
        {
            List<ObjectiveState> states = new List<ObjectiveState>();
            foreach(var v in dailyObjectiveService.CurrentObjectives)
            {
                ObjectiveState state = new ObjectiveState(v);
                states.Add(state);
            }

            return states;
        }

        /// <summary>
        /// Scans linearly and returns on the first state whose Identifier equals the string form of
        /// the specification's Objective.
        /// </summary>
        private static bool ContainsState(List<ObjectiveState> states, ObjectiveSpecification specs)
        {
            for(int i =0; i < states.Count; ++i)
            {
                if (states[i].Identifier == specs.Objective.ToString())
                    return true;
            }

            return false;
        }
    }
}
