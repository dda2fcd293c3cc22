/*
 * Drives the camera during a cutscene and hands it back to gameplay. On enable it registers with
 * the cutscene camera layer and cross-fades in. Disable starts a timed fade in which
 * GetPositionAndOrientation interpolates from the wrapped behaviour's pose to the game camera
 * layer's pose. After the fade, the layer's blend weight drops to zero.
 */
namespace MazeRunner
{
	using UnityEngine;
	using System.Collections;

	using GameCamera;
	using Player;
	using Sticky.Utils;
	using Sticky.Utils.Services;

	public class RunnerCutsceneCameraController : CameraBehaviour, ICutsceneComponent
	{
		[SerializeField][ValidateNotNull] CameraBehaviour behaviour;
		[SerializeField] float introFadeTime = 0.1f;
		[SerializeField] float outroFadeTime = 0.5f;

		PlayerService playerService;
		CutsceneCameraLayer cutsceneCameraLayer;
		GameCameraLayer gameCameraLayer;

		CameraPositioning cutscenePositioning;
		Timer fadeOutTimer;
		bool fadeOutBegun;

		protected void OnEnable()
		{
			var serviceLocator = ServiceLocator.Instance;
			playerService = serviceLocator.Get<PlayerService>();

			var cameraInstance = serviceLocator.Get<CameraService>().CameraInstance;
			cutsceneCameraLayer = cameraInstance.GetComponentInChildren<CutsceneCameraLayer>();
			gameCameraLayer = cameraInstance.GetComponentInChildren<GameCameraLayer>();

			cutsceneCameraLayer.RegisterBehaviour(this);
			cutsceneCameraLayer.CrossFade(this, introFadeTime, EasingFunction.easeInOut);
		}

		protected void OnDisable()
		{
			cutsceneCameraLayer.UnregisterBehaviour(this);
		}

		protected void OnDestroy()
		{
			// If Disable never started the fade, the blend is zeroed instantly, so the destroyed
			// controller leaves no weight on the cutscene layer.
			if (!fadeOutBegun)
				cutsceneCameraLayer.Blend(this, 0f, 0f, EasingFunction.easeInOut);
		}

		public void Disable()
		{
			StartCoroutine(FadeOutRoutine());
		}

		public override CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning)
		{
			// Sampled on every call, even during the fade, so the starting pose keeps following
			// the cutscene.
			cutscenePositioning = behaviour.GetPositionAndOrientation(currentPositioning);
			if (!fadeOutBegun)
				return cutscenePositioning;

			var gameCamPos = gameCameraLayer.GetPositionAndOrientation(currentPositioning);
			var playerOffset = playerService.PlayerMazeView.Data.forward * playerService.PlayerConfiguration.RunningAndSprintSpeed;
			// Pulls the target back along the player's forward by the distance covered in the
			// remaining time. With speed 10 and 0.25 s remaining, it sits 2.5 units behind, and
			// the gap shrinks to zero as the timer ends.
			var gameCameraOffset = gameCamPos.position - playerOffset * Mathf.Max(0f, fadeOutTimer.remaining);

			var posLerp = Vector3.Lerp(cutscenePositioning.position, gameCameraOffset, fadeOutTimer.progress);
			var rototLerp = Quaternion.Lerp(cutscenePositioning.rotation, gameCamPos.rotation, fadeOutTimer.progress);
			var fovLerp = Mathf.Lerp(cutscenePositioning.fieldOfView, gameCamPos.fieldOfView, fadeOutTimer.progress);

			return new CameraPositioning(posLerp, rototLerp, fovLerp);
		}

		IEnumerator FadeOutRoutine()
		{
			fadeOutTimer = new Timer(outroFadeTime);
			fadeOutBegun = true;
			while (fadeOutTimer)
				yield return null;

			// Runs once the timer reports done and fades the layer's weight out over 0.3 s.
			cutsceneCameraLayer.Blend(this, 0f, 0.3f, EasingFunction.easeInOut);
		}

	}
}
