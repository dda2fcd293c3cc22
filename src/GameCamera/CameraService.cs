/*
 * Owns the game camera rig while a run plays: Start makes it from the camera prefab and tells
 * listeners, Stop destroys it and tells them it is gone. The factory loads the prefab from Resources.
 */
using System;
using Sticky.Utils.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameCamera
{
	public class CameraService : IService
	{
		private readonly GameObject cameraPrefab;

		public event Action<GameObject> CameraServiceStartedEvent = delegate { };
		public event Action CameraServiceFinishedEvent = delegate { };

		public CameraService(GameObject cameraPrefab)
		{
			this.cameraPrefab = cameraPrefab;
		}

		public GameObject CameraInstance { get; private set; }

		public void Start()
		{
			CameraInstance = Object.Instantiate(cameraPrefab);
			CameraServiceStartedEvent(CameraInstance);
		}

		public void Stop()
		{
			if (CameraInstance == null)
			{
				return;
			}
			Object.Destroy(CameraInstance);
			CameraInstance = null;
			CameraServiceFinishedEvent();
		}
	}

	public class CameraServiceFactory : IServiceFactory<CameraService>
	{
		private const string CAMERA_PREFAB_PATH = "GameCamera";

		public CameraService Construct(IServiceLocator serviceLocator)
		{
			return new CameraService(Resources.Load<GameObject>(CAMERA_PREFAB_PATH));
		}
	}
}
