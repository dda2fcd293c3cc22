/*
 * Supplies objectives for a chapter's current stage, which is read from StageService each time it
 * is needed. Stage objectives not yet used are offered up to a cap on simultaneous quests. Once
 * none are active and none remain, the stage's final objective is offered instead. Claiming that
 * final objective adds the stage's unlocks to the wallet, advances the stage and resets progress.
 * Progress counts the claims made in the current stage and is stored in the data packet under the
 * chapter identifier. ObjectiveCompleted awards and claims an objective immediately.
 */
using System;
using System.Collections.Generic;
using Objectives;
using SLinq;
using Sticky.Utils.Data;
using Store;

namespace MazeRunner
{
    /// <summary>
    /// Scheduler that tracks progress into the current stage and suggests objectives along the way until the stage is complete.
    /// On completion the stage is advanced and the scheduler suggests objectives for the next stage and so on.
    /// </summary>
    public class StageProgressionObjectiveScheduler : IObjectiveScheduler
    {
        /// <summary>
        /// This caps how many objectives, counting those already active, GetNextObjectives may
        /// leave active.
        /// </summary>
        private readonly int maxConsecutiveQuests;

        private DataPacket data;
        
        /// <summary>
        /// This list is rebuilt on every GetNextObjectives call. It holds the current stage's
        /// specifications whose ids are not in usedIds.
        /// </summary>
        private List<ObjectiveSpecification> remaining = new List<ObjectiveSpecification>();

        private Wallet wallet;
        private MazeRunner.ChapterService.Chapter chapter;
        private MazeRunner.StageService stageService;
        private MazeRunner.ChapterService chapterService;

        public StageProgressionObjectiveScheduler(int maxQuests, 
                                                  MazeRunner.ChapterService chapterService,
                                                  MazeRunner.ChapterService.Chapter chapter,
                                                  MazeRunner.StageService stageService,
                                                  DataPacket data, 
                                                  Wallet wallet)
        {
            this.data = data;
            maxConsecutiveQuests = maxQuests;
            this.wallet = wallet;
            this.chapter = chapter;
            this.chapterService = chapterService;
            this.stageService = stageService;
        }

        public IEnumerable<ObjectiveSpecification> RemainingObjectives { get { return remaining; } }

        private int Progress
        {
            // The value is keyed by the chapter identifier and is 0 when nothing is stored.
            get { return data.GetInt(chapter.identifier, 0); }
            set { data.Set(chapter.identifier, value); }
        }

        public float PercentComplete
        {
            get
            {
                if (chapter.CompletedAllStages)
                {
                    return 1.0f;
                }
                var stage = stageService.GetCurrentStageForChapter(chapter);
                if (stage == null)
                {
                    return 0;
                }
                // The denominator counts the stage objectives plus the final one. For example, 4
                // objectives with 2 claims gives 2/5 = 0.4.
                var value = (float) Progress/(stage.objectives.Count + 1);
                return value;
            }
        }

        public void ForceReset()
        {
            data.Set(chapter.identifier, 0f);
            remaining.Clear();
        }

        /// <summary>
        /// Gets the next objectives.
        /// </summary>
        /// <returns>The next objectives.</returns>
        /// <param name="currentObjectives">Current objectives. If there are none this method is expected to return a non empty collection</param>
        /// <param name="usedIds">Current Objective Ids.</param>
        public List<ObjectiveSpecification> GetNextObjectives(List<Objective> currentObjectives, List<int> usedIds)
        {
            // Active objective ids are appended to the caller's usedIds list, which this call
            // modifies. This keeps active objectives from being offered again.
            foreach (var completed in currentObjectives)
            {
                usedIds.Add(completed.UniqueIdentifier);
            }

            remaining.Clear();
            var objectives = new List<ObjectiveSpecification>();

            var stage = stageService.GetCurrentStageForChapter(chapter);
            if (stage == null)
            {
                return objectives;
            }

            foreach (var specification in stage.objectives)
            {
                if (!usedIds.Contains(specification.UniqueIdentifier))
                {
                    remaining.Add(specification);
                }
            }
            
            // The final objective is offered only when nothing is active and every stage objective
            // is used. If all stages are completed, the empty list is returned.
            if (currentObjectives.Count == 0 && remaining.Count == 0)
            {
                if (!chapter.CompletedAllStages)
                {
                    objectives.Add(stageService.GetCurrentStageForChapter(chapter).finalObjective);
                }
            }
            else
            {
                // Objectives are added in stage order until this call's additions plus the active
                // ones reach the cap. For example, with a cap of 3, one active objective and five
                // remaining, the first two are added.
                for (var i = 0; i < remaining.Count; i++)
                {
                    if (objectives.Count + currentObjectives.Count < maxConsecutiveQuests)
                    {
                        objectives.Add(remaining[i]);
                    }
                }
            }
            return objectives;
        }

        public bool ObjectiveCompleted(Objective completedObjective)
        {
            completedObjective.Award();
            completedObjective.Claim();
            return false;
        }

        public bool ObjectiveClaimed(Objective claimedObjective)
        {
            // Every claim counts, including the final one, before the stage may advance and
            // progress is reset to 0.
            Progress++;
            var nextStage = stageService.GetCurrentStageForChapter(chapter);

            if (nextStage == null)
            {
                return true;
            }
            
            // The stage read above is still the one this claim belongs to, because advancing only
            // happens inside this branch.
            if (claimedObjective.UniqueIdentifier == nextStage.finalObjective.UniqueIdentifier)
            {
                foreach (var unlock in nextStage.unlocks)
                {
                    wallet.AddCommodityQuantity(unlock);
                }

                // AdvanceStage raises OnStageCompleted and increments the chapter's wallet
                // commodity, so later lookups return the next stage.
                stageService.AdvanceStage(chapter);
                Progress = 0;
            }

            return true;
        }

        public IEnumerable<ObjectiveSpecification> AllSpecifications()
        {
            return chapterService.AllObjectives;
        }

        public ObjectiveSpecification GetSpecificationForObjective (int identifier)
        {
			// FirstOrDefault yields the default value when no specification has the identifier.
			return chapterService.AllObjectives.Where(a => a.UniqueIdentifier == identifier).FirstOrDefault();
        }
    }
}
