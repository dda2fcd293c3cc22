/*
 * Each LateUpdate copies the field of view of originCam onto the camera on this object, fetched
 * once and cached.
 */
using UnityEngine;

public class CopyFieldOfView : MonoBehaviour
{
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

	[SerializeField]
	private Camera originCam;

	public void LateUpdate()
	{
		cam.fieldOfView	= originCam.fieldOfView;
	}
}
