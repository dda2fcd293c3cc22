/*
 * Computes a third-person follow camera for the runner each time GetPositionAndOrientation is
 * called, and returns the input positioning unchanged until a runner has spawned or once it has
 * won. Spawn and reposition events store the runner's components and raise a reset flag, so the
 * next call snaps position, rotation and field of view instead of easing them. Otherwise each
 * value eases toward a target built from the runner's transform. That target is lowered by
 * slideOffset while sliding, its look-at point shifts with the slope of the path, and its field of
 * view widens while sprinting.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;
using MazeMovement;

public class CameraFollowPlayer : CameraBehaviour
{
	[SerializeField]
	private Vector3 positionOffset = new Vector3(0.0f, 2.8f, -3.0f);

	[SerializeField]
	private Vector3 lookAtOffset = new Vector3(0.0f, 1.9f, 0.0f);

	[SerializeField]
	private Vector3 slideOffset = new Vector3(0.0f, -1.5f, 0.0f);

	[SerializeField]
	private float normalFov = 80.0f;

	[SerializeField]
	private float sprintFov = 100.0f;

	[SerializeField]
	private float positionLerpSpeed = 10.0f;

	[SerializeField]
	private float lookLerpSpeed = 10.0f;

	[SerializeField]
	private float fovLerpSpeed = 1.0f;

	[SerializeField]
	private float curveOffsePerAngle = 0.05f;

	private Transform player;
	private CharacterControllerMazePhysics characterControllerPhysics;
	private PositionProvider playerPositionProvider;
	private Vector3 lastWorldPos;
	private Quaternion lastRotation;
	/// <summary>
	/// Smoothed copy of the runner's rotation. The camera position uses it while the look-at point
	/// uses the raw rotation, so on a turn the view direction reacts before the camera's position
	/// catches up.
	/// </summary>
	private Quaternion smoothedPlayerRot;
	private float lastFov;
	private bool reset;

	private void Awake()
	{
		ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerSpawnedEvent>(OnRunnerSpawned, false);
		ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerRepositionedEvent>(OnRunnerRepositioned, false);
	}

	private void OnDestroy()
	{
		ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerSpawnedEvent>(OnRunnerSpawned);
		ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerRepositionedEvent>(OnRunnerRepositioned);
	}

	private void OnRunnerSpawned(RunnerSpawnedEvent evt)
	{
		player = evt.runner.transform;
		characterControllerPhysics = player.GetComponent<CharacterControllerMazePhysics>();
		playerPositionProvider = player.GetComponent<PositionProvider>();
		reset = true;
	}

	private void OnRunnerRepositioned(RunnerRepositionedEvent evt)
	{
		reset = true;
	}

	public override CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning)
	{
		if (player == null || characterControllerPhysics.Won)
		{
			return currentPositioning;
		}

		bool sliding = characterControllerPhysics.SlidePhysics.IsSliding;
		Vector3 slideAdditionalOffset = sliding ? slideOffset : Vector3.zero;
		Vector3 curveOffset = GetCurveOffset();

		bool sprinting = characterControllerPhysics.State == CharacterState.Sprinting;
		float desiredFov = sprinting ? sprintFov : normalFov;

		// Frame-rate-independent easing factor: the remaining gap halves every 1/speed seconds, so
		// with positionLerpSpeed 10 and a 0.05 s frame, T = 1 - 0.5^0.5 ≈ 0.29.
		float posLerpT = 1.0f - Mathf.Pow(0.5f, Time.deltaTime * positionLerpSpeed);
		float rotLerpT = 1.0f - Mathf.Pow(0.5f, Time.deltaTime * lookLerpSpeed);
		float fovLerpT = 1.0f - Mathf.Pow(0.5f, Time.deltaTime * fovLerpSpeed);
		float playerRotLerpT = 1.0f - Mathf.Pow(0.5f, Time.deltaTime * lookLerpSpeed);

		// After a spawn or reposition every factor becomes 1, so the camera jumps straight to its
		// target instead of gliding from its previous pose, which before the first frame is the
		// origin.
		if (reset)
		{
			posLerpT = 1.0f;
			playerRotLerpT = 1.0f;
			fovLerpT = 1.0f;
			rotLerpT = 1.0f;
			smoothedPlayerRot = player.rotation;
			reset = false;
		}

		smoothedPlayerRot = Quaternion.Slerp(smoothedPlayerRot, player.rotation, playerRotLerpT);

		Vector3 desiredWorldPos = player.position + smoothedPlayerRot * (slideAdditionalOffset + positionOffset);
		Vector3 lookAtPos = player.position + player.rotation * (slideAdditionalOffset + curveOffset + lookAtOffset);

		Quaternion desiredRot = Quaternion.LookRotation(lookAtPos - desiredWorldPos);

		lastWorldPos = Vector3.Lerp(lastWorldPos, desiredWorldPos, posLerpT);
		lastRotation = Quaternion.Slerp(lastRotation, desiredRot, rotLerpT);
		lastFov = Mathf.Lerp(lastFov, desiredFov, fovLerpT);

		currentPositioning.position = lastWorldPos;
		currentPositioning.rotation = lastRotation;
		currentPositioning.fieldOfView = lastFov;

		return currentPositioning;
	}

	/// <summary>
	/// Raises or lowers the look-at point in proportion to the path's slope. The crossed vector is
	/// the level direction perpendicular to the path's right axis, and the signed angle between it
	/// and the path's forward, measured about that right axis, is zero on flat ground and is scaled
	/// by curveOffsePerAngle.
	/// </summary>
	private Vector3 GetCurveOffset()
	{
		Vector3 playerForward = playerPositionProvider.Data.forward;
		Vector3 playerRight = Vector3.Cross(playerPositionProvider.Data.right, Vector3.up).normalized;
		float curveAngle = Sticky.Utils.Math.SignedAngle(playerForward, playerRight, playerPositionProvider.Data.right);

		return Vector3.up * curveAngle * curveOffsePerAngle;
	}
}
