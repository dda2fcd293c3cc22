/*
 * Turns a sprite toward the game camera. Start polls CameraService each frame until a camera
 * instance exists, then caches the current camera's transform from its CameraController. Update
 * copies that rotation, reassigns forward through xoz(), and places the object zOffset along the
 * new forward from its starting position.
 */
using UnityEngine;
using System.Collections;

using Sticky.Utils.Services;
using Swizzle;
using Sticky.FP;
using GameCamera;

namespace MazeRunner
{
	public class SpriteFaceCamera : MonoBehaviour
	{
		private Transform gameCamera = null;
		private Vector3 basePos;

		[SerializeField]
		private float zOffset = 1;

		private IEnumerator Start()
		{
			basePos = transform.position;

			GameObject cameraObject = null;
			while (cameraObject == null)
			{
				cameraObject = ServiceLocator.Instance.Get<CameraService>().CameraInstance;
				yield return null;
			}
			gameCamera = cameraObject.GetComponentInChildren<CameraController>().currentCamera.transform;
		}

		void Update()
		{
			if (gameCamera != null)
			{
				transform.rotation = gameCamera.transform.rotation;
				transform.forward = transform.forward.xoz();

				// basePos is captured once in Start, so the object stays anchored to where it
				// began.
				transform.position = basePos + transform.forward * zOffset;
			}
		}
	}
}
