/*
 * Holds one objective collection per chapter and presents the collection for ChapterService's
 * current chapter as its own. Current objectives, the scheduler, stop and resume all go to that
 * collection. Events from every collection are forwarded through this service's events, whatever
 * chapter they belong to. At construction the collections of the other chapters are stopped. On
 * each chapter selection, the previous chapter's collection is stopped and the next one's is
 * resumed.
 */
using System;
using System.Collections.Generic;
using MazeRunner;
using Sticky.Utils.Services;

namespace Objectives
{
    public class StageObjectiveService : IObjectiveCollection, IService
    {
        /// <summary>
        /// Empty default handlers let these events be raised without null checks.
        /// </summary>
        public event Action<Objective> OnObjectiveCompleted = a => { };
        public event Action<Objective> OnObjectiveClaimed = a => { };
        public event Action<Objective> OnObjectiveCreated = a => { };
        public event Action<Objective, float> OnObjectiveProgress = (a, b) => { };
        
        private ChapterService chapterService;

        /// <summary>
        /// The lookup throws KeyNotFoundException if the current chapter has no collection.
        /// </summary>
        public IObjectiveCollection CurrentCollection { get { return collections[chapterService.CurrentChapter]; } }
        public IEnumerable<Objective> CurrentObjectives { get { return CurrentCollection.CurrentObjectives; } }
        public IObjectiveScheduler CurrentScheduler { get { return CurrentCollection.CurrentScheduler; } }

        private Dictionary<ChapterService.Chapter, IObjectiveCollection> collections;

        public StageObjectiveService(Dictionary<ChapterService.Chapter, IObjectiveCollection> collections, ChapterService chapterService)
        {
            this.collections = collections;
            this.chapterService = chapterService;
            this.chapterService.OnChapterSelected += HandleOnChapterSelected;
            foreach (var collection in collections)
            {
                collection.Value.OnObjectiveCompleted += ObjectiveCompleted;
                collection.Value.OnObjectiveClaimed += ObjectiveClaimed;
                collection.Value.OnObjectiveCreated += ObjectiveCreated;
                collection.Value.OnObjectiveProgress += ObjectiveProgress;
                // Only the current chapter's collection is left tracking.
                if (collection.Key != this.chapterService.CurrentChapter)
                {
                    collection.Value.StopTracking();
                }
            }
        }

        /// <summary>
        /// Resets the collection of every chapter, not just the current one.
        /// </summary>
        public void ForceReset()
        {
            foreach (var collection in collections)
            {
                collection.Value.ForceReset();
            }
        }

        private void HandleOnChapterSelected(ChapterService.Chapter previous, ChapterService.Chapter next)
        {
            // Both chapters must be keys in the dictionary, or the lookup throws.
            collections[previous].StopTracking();
            collections[next].ResumeTracking();
        }
        
        private void ObjectiveCompleted(Objective obj)
        {
            OnObjectiveCompleted(obj);
        }
        
        private void ObjectiveClaimed(Objective obj)
        {
            OnObjectiveClaimed(obj);
        }
        
        private void ObjectiveCreated(Objective obj)
        {
            OnObjectiveCreated(obj);
        }
        
        private void ObjectiveProgress(Objective obj, float progress)
        {
            OnObjectiveProgress(obj, progress);
        }

        public void StopTracking()
        {
            CurrentCollection.StopTracking();
        }

        public void ResumeTracking()
        {
            CurrentCollection.ResumeTracking();
        }
	}
}
