/*
 * Shows objective feedback to the player by pushing a progress canvas onto a flow layer stack. A
 * monitoring coroutine waits for the player to spawn and shows the main objective with no time
 * limit. While that objective is unfinished it polls for progress feedback; once the objective is
 * done it polls for a newly created objective. The first feedback found is shown for three
 * seconds. Each display runs as its own coroutine that first closes the open layer, so one layer
 * is tracked at a time. RegisterFlowLayerStack must be called before anything is shown.
 */
using UnityEngine;
using System.Collections;
using Sticky.Utils.Services;
using SLinq;
using Sticky.Utils.Flow;
using Objectives;
using Sticky.Utils;
using Player;

namespace MazeRunner
{
	public class ObjectiveFeedbackService : BasicRunnableService, ILayerStackInteractor
	{
        private CompletedObjectiveService completedObjectiveService;
        private StageObjectiveService objectiveCollection;

        private ResourceHandle<FlowCanvas> progressCanvas;
		private PlayerService playerService;
		private CoroutineService coroutineService;
        private FlowLayerStack flowLayerStack;
        private FlowLayer currentLayer;

        public ObjectiveFeedbackService(CompletedObjectiveService completedObjectiveService, CoroutineService coroutineService, 
            StageObjectiveService objectiveCollection, ResourceHandle<FlowCanvas> progressCanvas, PlayerService playerService)
		{
			this.completedObjectiveService = completedObjectiveService;
            this.coroutineService = coroutineService;
            this.objectiveCollection = objectiveCollection;
            this.progressCanvas = progressCanvas;
            this.playerService = playerService;
		}

        /// <summary>
        /// Get the objective feedback currently shown to the player.
        /// </summary>
        public Objective CurrentFeedback { get; private set; }

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        /// <summary>
        /// Loops forever. Each pass waits for a spawned player, shows the main objective, shows at
        /// most one feedback objective, then closes the layer after one frame and starts over.
        /// Yielding a SetObjective result makes this loop wait until that display coroutine ends.
        /// </summary>
        private IEnumerator MonitorObjectives()
        {
            progressCanvas.Load();
            while (true)
            {
                // While no player is spawned, any open layer is closed each frame so feedback does
                // not outlive the player.
                while (!playerService.IsSpawned)
                {
                    yield return null;
                    CloseLayer();
                }
                // Create our first objective
                Objective main = GetMainObjective();
                // Not yielded, so the main objective stays on screen with no timer while the
                // polling below runs; a later feedback display replaces it.
                SetObjective(main);

                Objective feedback = null;

                // Polls once per frame until progress feedback appears, the player despawns or the
                // main objective completes.
                while (feedback == null && playerService.IsSpawned && !main.Completed)
                {
                    feedback = completedObjectiveService.TryGetProgress(false);
                    if (feedback != null)
                        yield return SetObjective(feedback, 3);
                    yield return null;
                }
                
                while (feedback == null && playerService.IsSpawned && !main.Completed)
                {
                    feedback = completedObjectiveService.TryGetCompleted(false);
                    if (feedback != null)
                        yield return SetObjective(feedback, 3);
                    yield return null;
                }

                // Reached without feedback only after the player despawned or the main objective
                // completed. In that case it waits for a created objective for as long as the
                // player stays spawned.
                while (feedback == null && playerService.IsSpawned)
                {
                    feedback = completedObjectiveService.TryGetCreated(false);
                    if (feedback != null)
                        yield return SetObjective(feedback, 3);
                    yield return null;
                }

                yield return null;

                CloseLayer();
            }
        }

        private Objective GetMainObjective() 
        {
            // The comparer compares b against a, which orders objectives by Progress from highest
            // to lowest.
            Objective objective = objectiveCollection.CurrentObjectives.Best((a, b) => b.Progress.CompareTo(a.Progress));
            return objective;
        }

        private YieldInstruction SetObjective(Objective objective, float time = -1)
        {
            // Runs the display as a separate coroutine owned by this service and returns its
            // handle so callers can yield on it. The default time of -1 means no automatic
            // removal.
            return coroutineService.StartCoroutine(HandleObjective(objective, time), this);
        }

        /// <summary>
        /// Does nothing when no layer is open. Otherwise it removes the layer and clears the
        /// reference so the same layer is not removed twice.
        /// </summary>
        private void CloseLayer () {
            if (currentLayer != null)
            {
                flowLayerStack.RemoveLayer (currentLayer);
                currentLayer = null;
            }
        }

        /// <summary>
        /// Clears the previous layer first. Only if the player is still spawned does it record the
        /// objective as current and push the canvas. With time 3 it waits each frame while the
        /// timer tests true and the player is spawned, then removes the layer. With time -1 the
        /// layer stays until the next CloseLayer.
        /// </summary>
        private IEnumerator HandleObjective(Objective objective, float time)
        {
            CloseLayer();

            if (playerService.IsSpawned)
            {
                this.CurrentFeedback = objective;

                currentLayer = flowLayerStack.PushLayer(progressCanvas.Value);
                if (time > 0)
                {
                    Timer removalTimer = new Timer(time);
                    while (removalTimer && playerService.IsSpawned)
                        yield return null;

                    CloseLayer();
                }
            }
        }
	}
}
