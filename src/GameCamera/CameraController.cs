/*
 * Drives the rig's camera: after everything has moved each frame, the camera layers below it, in
 * hierarchy order, each take the positioning the previous ones produced, starting from where the
 * camera is, and the camera takes the result.
 */
using UnityEngine;

namespace GameCamera
{
	public class CameraController : MonoBehaviour
	{
		private CameraLayer[] layers;

		public Camera currentCamera { get; private set; }

		protected void Awake()
		{
			currentCamera = GetComponentInChildren<Camera>();
			layers = GetComponentsInChildren<CameraLayer>(true);
		}

		protected void LateUpdate()
		{
			Transform cameraTransform = currentCamera.transform;
			var positioning = new CameraBehaviour.CameraPositioning(cameraTransform.position, cameraTransform.rotation, currentCamera.fieldOfView);
			foreach (var layer in layers)
			{
				positioning = layer.GetPositionAndOrientation(positioning);
			}
			cameraTransform.position = positioning.position;
			cameraTransform.rotation = positioning.rotation;
			currentCamera.fieldOfView = positioning.fieldOfView;
		}
	}
}
