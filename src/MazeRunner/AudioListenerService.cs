/*
 * Creates a standalone AudioListener at the world origin and switches it off while the camera
 * service runs and back on when it finishes. The factory resolves the CameraService from the
 * locator and hands it to the constructor.
 */
using System;
using Sticky.Utils.Logging;
using Sticky.Utils.Services;
using Object = UnityEngine.Object;
using Logger = Sticky.Utils.Logger;


namespace MazeRunner
{
	public class AudioListenerService : IService
	{

		private UnityEngine.AudioListener audioListener;
		
		public AudioListenerService(GameCamera.CameraService cameraService)
		{
            var go = new UnityEngine.GameObject("AudioListener");
            go.transform.position = UnityEngine.Vector3.zero;
            this.audioListener = go.AddComponent<UnityEngine.AudioListener>();
			
			// The listener stays enabled from construction until the first started event arrives.
			cameraService.CameraServiceStartedEvent += OnCameraServiceStarted;
			cameraService.CameraServiceFinishedEvent += OnCameraServiceFinished;
		}

		private void OnCameraServiceStarted(UnityEngine.GameObject cameraInstance)
		{
			// The GameObject argument is not used; only the listener's enabled state changes.
			this.audioListener.enabled = false;
		}

		private void OnCameraServiceFinished()
		{
			this.audioListener.enabled = true;
		}
	}

	public class AudioListenerServiceFactory : IServiceFactory<AudioListenerService>
	{
		public AudioListenerService Construct (IServiceLocator serviceLocator)
		{		
			GameCamera.CameraService cameraService = serviceLocator.Get<GameCamera.CameraService>();
			return new AudioListenerService(cameraService);
		}
	}
}
