/*
 * A checkpoint that ends the run when the runner reaches it. On the first entry it starts a
 * coroutine that blocks player interaction and waits until the runner is grounded and neither
 * jumping nor sliding. It then plays the camp cutscene, or the tutorial version on stage index 0.
 * Afterwards it activates the game-end checkpoint, releases the interaction block and raises a
 * winning RunnerEndEvent.
 */
using UnityEngine;
using SLinq;
using System.Collections;
using MazeMovement;
using Player;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace MazeRunner
{
    public class GameEndTrigger : CheckpointTrigger
    {
		#region [Const data]
        private const string ENDGAME_CUTSCENE_PATH = "Cutscene_ReachedCamp";
		private const string ENDGAME_CUTSCENE_TUTORIAL_PATH = "Cutscene_ReachedCampTutorial";

		#endregion

		#region [private data]
		private IServiceLocator locator;
		private GlobalEvents globalEvents;
		private StageService stageService;
		private CutsceneRunnerService cutsceneRunnerService;
        private bool wasHandled;

		#endregion

		#region [Overrides and Unity hooks]
        protected override Color GizmoColor
        {
			get { return Color.yellow; }
        }

		protected override void Awake (){

			// base.Awake sets checkpointService, which the coroutine uses for
			// ActivateGameEndCheckpoint.
			base.Awake();

			this.locator = ServiceLocator.Instance;
			this.globalEvents = locator.Get<GlobalEvents>();
			this.stageService = locator.Get<StageService>();
			this.cutsceneRunnerService = locator.Get<CutsceneRunnerService>();
		}

        /// <summary>
        /// Does not call the base handler, so the ordinary checkpoint activation is replaced by the
        /// coroutine's ActivateGameEndCheckpoint.
        /// </summary>
        protected override void OnRunnerEnter(Collider other)
        {
            if(this.wasHandled)
            {
                return;
            }

            // Set before the coroutine starts, so overlapping trigger entries start only one
            // coroutine.
            this.wasHandled = true;
            StartCoroutine(this.HandleOnRunnerEnterEvent());
        }

        private IEnumerator HandleOnRunnerEnterEvent()
        {
            PlayerService playerService = locator.Get<PlayerService>();
			CharacterControllerMazePhysics mazePhysController = playerService.PlayerController;

			mazePhysController.BlockInteraction(this);

			// Polls once per frame; the cutscene begins only in a settled state, for example after
			// a jump lands.
			while (mazePhysController.JumpPhysics.IsJumping || mazePhysController.SlidePhysics.IsSliding || !mazePhysController.Controller.isGrounded)
			{
				yield return null;
			}


			string cutscenePath = ENDGAME_CUTSCENE_PATH;

			if(stageService.CurrentStage.StageIndex == 0){
				cutscenePath = ENDGAME_CUTSCENE_TUTORIAL_PATH;
			}

			yield return cutsceneRunnerService.RunCutscene(cutscenePath, mazePhysController.transform);

			// These steps run only after the value returned by RunCutscene has been yielded, so
			// the win event follows the cutscene.
			checkpointService.ActivateGameEndCheckpoint (this);
			mazePhysController.ReleaseInteractionBlock (this);

			globalEvents.Invoke(new RunnerEndEvent(RunnerEndEvent.Result.WIN, false));
        }
		#endregion
    }
}
