/*
 * Moves the global fog distances closer by this camera's near clip distance for its render only,
 * then restores the values captured in Start.
 */
using UnityEngine;

public class PerCameraFogSettings : MonoBehaviour
{
	private float defaultFogStart;
	private float defaultFogEnd;
	
    private Camera _cam;
    private Camera cam
    {
        get
        {
            if(_cam == null)
            {
                _cam = GetComponent<Camera>();
            }
            return _cam;
        }
    }

	void Start()
	{
		defaultFogStart = RenderSettings.fogStartDistance;
		defaultFogEnd = RenderSettings.fogEndDistance;
	}

	void OnPreRender()
	{
		// With defaults 10 and 50 and a near plane of 2, this camera renders fog from 8 to 48.
		RenderSettings.fogStartDistance = defaultFogStart - cam.nearClipPlane;
		RenderSettings.fogEndDistance = defaultFogEnd - cam.nearClipPlane;
	}

	void OnPostRender()
	{
		RenderSettings.fogStartDistance = defaultFogStart;
		RenderSettings.fogEndDistance = defaultFogEnd;
	}
}
