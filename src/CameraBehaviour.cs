/*
 * One opinion on where the camera should be: given the positioning so far, a behaviour returns the
 * position, rotation and field of view it wants. A positioning remembers which of the three were
 * set, since a default one holds none.
 */
using UnityEngine;

public abstract class CameraBehaviour : MonoBehaviour
{
	public struct CameraPositioning
	{
		private Vector3 _position;
		private Quaternion _rotation;
		private float _fieldOfView;

		public CameraPositioning(Vector3 position, Quaternion rotation, float fieldOfView) : this()
		{
			this.position = position;
			this.rotation = rotation;
			this.fieldOfView = fieldOfView;
		}

		public bool positionWasSet { get; private set; }
		public bool rotationWasSet { get; private set; }
		public bool fieldOfViewWasSet { get; private set; }

		public Vector3 position
		{
			get { return _position; }
			set { _position = value; positionWasSet = true; }
		}

		public Quaternion rotation
		{
			get { return _rotation; }
			set { _rotation = value; rotationWasSet = true; }
		}

		public float fieldOfView
		{
			get { return _fieldOfView; }
			set { _fieldOfView = value; fieldOfViewWasSet = true; }
		}

		public static CameraPositioning Lerp(CameraPositioning from, CameraPositioning to, float t)
		{
			return new CameraPositioning(Vector3.Lerp(from.position, to.position, t), Quaternion.Slerp(from.rotation, to.rotation, t), Mathf.Lerp(from.fieldOfView, to.fieldOfView, t));
		}
	}

	public abstract CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning);
}
