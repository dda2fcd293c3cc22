/*
 * While enabled, switches off every camera not in the exclusion list; on disable, each recorded
 * camera gets back its earlier enabled flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DisableCameras : MonoBehaviour
{
    // Store reference to all the stuff we target, so that we can re-enable it
    public struct CameraEnableState {
        public Camera cam;
        public bool enabled;
    }
    private List<CameraEnableState> cameraStates = new List<CameraEnableState>();
	
    [SerializeField]
    private Camera[] excludingCameras;

	protected void OnEnable() 
    {
		// Camera.allCameras lists only the cameras enabled at this moment.
		foreach (var cam in Camera.allCameras) 
        {
			if (!excludingCameras.Contains(cam)) 
            {
				cameraStates.Add(new CameraEnableState {
					cam = cam,
					enabled = cam.enabled
				});
				cam.enabled = false;
			}
		}
	}

	protected void OnDisable() 
    {
		cameraStates.ForEach( ce => {
			// A camera destroyed in the meantime compares equal to null in Unity and is skipped.
			if (null != ce.cam) {
                ce.cam.enabled = ce.enabled;
			}
		});
	}
}
