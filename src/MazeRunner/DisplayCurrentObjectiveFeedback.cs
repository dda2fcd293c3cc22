/*
 * Drives a two-card objective display that alternates between a front slot and a back slot. Start
 * picks the main objective and launches a coroutine that waits for the player to spawn, then
 * drains the completed, created and progress queues and plays one card at a time. Each card flips
 * the slots so that it is drawn on top, and frontObj and backObj track which objective each slot
 * holds.
 */
namespace MazeRunner {

    using System.Collections;

    using UnityEngine;

    using Sticky;
    using Sticky.Utils;
    using Sticky.Utils.Services;

    using SLinq;

    using Player;
    using Objectives;

    public class DisplayCurrentObjectiveFeedback : MonoBehaviour {
        [SerializeField] private GameObject objectiveHolder;
        /// <summary>
        /// Only indices 0 and 1 are used, because the flip logic alternates between them, so at
        /// least two displays are needed.
        /// </summary>
        [SerializeField] private UIElement[] objectiveDisplays;
        [SerializeField] private string newClipName;
        [SerializeField] private string changedClipName;
        [SerializeField] private string completedClipName;
        /// <summary>
        /// Minimum on-screen seconds per card: if the clips finish sooner, the card is held for the
        /// rest; if they run longer, nothing is added.
        /// </summary>
        [SerializeField] private float newDisplayTime;
        [SerializeField] private float changedDisplayTime;
        [SerializeField] private float completedDisplaytime;

        private const YieldInstruction YIELD = null;

        private CompletedObjectiveService completedObjectiveService;
        private StageObjectiveService objectiveCollection;
        private DailyObjectiveScheduler dailyObjectiveService;
        private PlayerService playerService;

        // Maintain a track for which objective is represented in which index
        private int backIndex;
        private int frontIndex;
        /// <summary>
        /// Compared by reference to decide whether a completed objective is the one already showing
        /// on top.
        /// </summary>
        private Objective frontObj;
        private Objective backObj;

        // Use this for initialization
        protected void Start() {
            completedObjectiveService = ServiceLocator.Instance.Get<CompletedObjectiveService>();
            objectiveCollection = ServiceLocator.Instance.Get<StageObjectiveService>();
            playerService = ServiceLocator.Instance.Get<PlayerService>();
            dailyObjectiveService = ServiceLocator.Instance.Get<DailyObjectiveScheduler>();

            backIndex = 0;
            frontIndex = 1;

            // With back 0 and front 1, the flip leaves front 0 and back 1 and puts display 0 on
            // top before the first objective is set.
            FlipFrontBackObjective();

            if (null != this.GetMainObjective()) {
                this.SetMainObjective(frontIndex);
                // When there is no objective at all, the holder is hidden and no monitoring runs.
                this.StartCoroutine("MonitorObjectives");
            } else {
                this.objectiveHolder.SetActive(false);
            }
        }

        private IEnumerator MonitorObjectives() {
            while (true) {
                // Checked on every pass, so no queue is read while the player is not spawned.
                while (!playerService.IsSpawned) {
                    yield return YIELD;
                }

                Objective objective = null;
                // Every completed objective gets its own card, while the created and progress
                // queues below show only their latest entry.
                while ((objective = this.completedObjectiveService.TryGetCompleted()) != null) {
                    // The front slot is first refilled with the latest new objective or the main
                    // one. SetObjective then flips, so the completed card plays on the other slot
                    // above it, and the flip below brings the refilled card back on top.
                    if (this.GetFrontObjective() == objective) {
                        // Show the main objective because it is already on the top
                        var objJustCreated = GetFromQueue(false, 
                            () => this.completedObjectiveService.TryGetCreated());
                        if (objJustCreated != null) {
                            SetNewObjective(this.frontIndex, objJustCreated);
                        } else {
                            SetMainObjective(this.frontIndex);
                        }

                        yield return this.SetObjective(objective, this.completedDisplaytime, this.completedClipName);
                    } else {
                        // A completed objective that was not on top plays the changed clip and
                        // then the completed clip, with half a second more time.
                        yield return this.SetObjective(objective, this.completedDisplaytime + 0.5f,
                                                       this.changedClipName, this.completedClipName);
                    }
                    // Brings back on top the slot that was in front before the completion card.
                    this.FlipFrontBackObjective();
                }

                // Show new objectives
                objective = this.GetFromQueue(true, 
                    () => this.completedObjectiveService.TryGetCreated());
                // New and progress cards are not flipped back afterwards, so their objective stays
                // the front one.
                if (objective != null) {
                    yield return this.SetObjective(objective, this.newDisplayTime, this.newClipName);
                }

                // Show objective in progress
                objective = this.GetFromQueue(true,
                    () => this.completedObjectiveService.TryGetProgress());
                if (null != objective) {
                    yield return this.SetObjective(objective, this.changedDisplayTime, this.changedClipName);
                }
                yield return null;
            }
        }

        /// <summary>
        /// Empties the whole queue but returns at most one entry. A later entry replaces the
        /// current pick only if it is not completed and, when checkForFrontObj is set, is not the
        /// front objective. For example, with entries A then completed B, A is returned.
        /// </summary>
        private Objective GetFromQueue(bool checkForFrontObj, System.Func<Objective> f) {
            Objective objective = f.Invoke();
            Objective nextObjective;
            while ((nextObjective = f.Invoke()) != null) {
                if (!nextObjective.Completed && 
                    (!checkForFrontObj || nextObjective != this.GetFrontObjective())) {
                    objective = nextObjective;
                }
            }
            // The first entry was taken unchecked, so it is filtered here, and null comes back if
            // nothing usable remains.
            return (objective == null || objective.Completed ||
                    (checkForFrontObj && objective == this.GetFrontObjective())) ? null : objective;
        }

        private Objective GetMainObjective() {
            // Get the uncompleted objective with the highest progress.
            Objective result = (objectiveCollection.CurrentObjectives.Concat(dailyObjectiveService.CurrentObjectives))
                .Where(o => !o.Completed && o as ReachCampObjective == null)
                .Best((a, b) => b.Progress.CompareTo(a.Progress));
            // Falls back to the first stage objective even if it is completed or a
            // ReachCampObjective, and gives null only when there is none.
            return result ?? this.objectiveCollection.CurrentObjectives.FirstOrDefault();
        }

        private YieldInstruction SetObjective(Objective objective, float time = -1f, params string[] clipName) {
            // Returning the Coroutine lets MonitorObjectives yield on it and wait until the card
            // has finished.
            return this.StartCoroutine(this.HandleObjective(objective, time, clipName));
        }

        private IEnumerator HandleObjective(Objective objective, float time, params string[] clipName) {
            this.FlipFrontBackObjective();
            this.SetNewObjective(this.frontIndex, objective);

            // Unscaled time keeps the hold independent of the time scale.
            float startTime = Time.unscaledTime;

            foreach (var s in clipName) {
                var player = this.objectiveDisplays[this.frontIndex].Get<UIElementAnimationSetting>().Animation;
                if (!string.IsNullOrEmpty(s)) {
                    player.Play(s);
                    while (player.isPlaying) {
                        yield return YIELD;
                    }
                }
            }

            // Example: time 2 with clips taking 1.5 seconds adds a 0.5-second wait, and the
            // default of -1 never waits.
            float delta = Time.unscaledTime - startTime;
            if (delta < time) {
                var t = new Timer(time - delta, true);
                while (t) {
                    yield return YIELD;
                }
            }
        }

        private void FlipFrontBackObjective() {
            this.frontIndex = this.backIndex;
            this.backIndex = 1 - this.backIndex;

            // As the last sibling, this display is drawn over the other one.
            this.objectiveDisplays[this.frontIndex].transform.SetAsLastSibling();

            var temp = this.backObj;
            this.backObj = this.frontObj;
            this.frontObj = temp;
        }

        private void SetNewObjective(int index, Objective objective) {
            var objectiveState = new ObjectiveState(objective);
            this.objectiveDisplays[index].Get<ObjectiveComponentSetting>().SetObjective(objectiveState, true);

            var parentSetting = this.objectiveDisplays[index].Get<ObjectiveParentSetting>();
            if (parentSetting != null) {
                parentSetting.SetData(objectiveState);
            }

            if (index == this.frontIndex) {
                this.frontObj = objective;
            } else {
                this.backObj = objective;
            }
        }

        private void SetMainObjective(int index) {
            var objective = this.GetMainObjective();
            if (null != objective) {
                this.SetNewObjective(index, objective);
            }
        }

        private Objective GetFrontObjective() {
            return this.frontObj;
        }
    }
}
