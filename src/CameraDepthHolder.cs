using UnityEngine;

/// <summary> Keeps a constant depth value on a camera, regardless of the camera stack at build time.
/// Useful for consistent post processing across multiple cameras. </summary>
public class CameraDepthHolder : MonoBehaviour
{
	[SerializeField] private int depthToKeep = 0;

	private Camera cam;

	/// <summary> Built in.</summary>
	protected void Start()
	{
		this.cam = this.GetComponent<Camera>();
	}

	/// <summary> Built in.</summary>
	protected void Update()
	{
		this.cam.depth = this.depthToKeep;
	}
}
