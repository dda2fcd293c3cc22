/*
 * Reports progress through the current stage as a single fraction. It takes the scheduler's
 * claimed-fraction and adds the partial progress of each active objective, with each objective
 * weighted as one share of the stage's objectives plus the final one.
 */
using SLinq;
using Sticky.Utils.Services;
using UnityEngine;
using Objectives;

namespace MazeRunner
{
    public class StageProgressionService : BasicService
    {
        private StageService stageService;
        private IObjectiveCollection questObjectiveService;

        public StageProgressionService(StageService stageService, IObjectiveCollection objectiveService)
        {
            this.stageService = stageService;
            this.questObjectiveService = objectiveService;
        }

        public ChapterService.Stage CurrentStage
        {
            get
            {
                return stageService.CurrentStage;
            }
        }
        
        public float CurrentProgress
        {
            get
            {
                // The cast throws InvalidCastException if the current scheduler is any other type.
                var scheduler = (StageProgressionObjectiveScheduler) questObjectiveService.CurrentScheduler;

                var progress = scheduler.PercentComplete;
                var totalObjectives = stageService.CurrentStage.objectives.Count + 1;

                var currentObjectives = questObjectiveService.CurrentObjectives.ToList();
                
                var totalProgress = 0f;
                foreach(var quest in currentObjectives)
                {
                    // Objectives at progress 1 or above add nothing. For example, with 4
                    // objectives (5 shares), 2 claims and one active objective at 0.5, the result
                    // is 0.4 + 0.5/5 = 0.5.
                    if(quest.Progress < 1)
                        totalProgress += Mathf.Clamp01(quest.Progress);
                }
                
                totalProgress /= totalObjectives;

                progress += totalProgress;
                return progress;
            }
        }
    }
}
