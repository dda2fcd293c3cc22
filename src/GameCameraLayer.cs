/*
 * Chains two positioning steps: the base CameraLayer result is the input to additiveBehaviour, and
 * its output is what the layer returns.
 */
using UnityEngine;

using Sticky.CameraUtils;

/// <summary>
/// Camera layer that is activated during gameplay. Adds an additive behaviour on top of default behaviour.
/// </summary>
public class GameCameraLayer : CameraLayer
{
	[SerializeField]
	private CameraBehaviour additiveBehaviour;

	public override CameraBehaviour.CameraPositioning GetPositionAndOrientation(CameraBehaviour.CameraPositioning currentPositioning)
	{
		CameraBehaviour.CameraPositioning newPositioning = base.GetPositionAndOrientation(currentPositioning);

		// additiveBehaviour must be assigned in the Inspector.
		return additiveBehaviour.GetPositionAndOrientation(newPositioning);
	}
}
