/*
 * Caches the required Camera on Start and copies the serialized low-end distance array into its
 * per-layer culling distances once.
 */
using UnityEngine;

namespace GalvaVik
{
	[RequireComponent(typeof(Camera))]
	public class PerLayerCullDistances : MonoBehaviour
	{
		[SerializeField]
		private bool keepUpdating;

		[SerializeField]
		[HideInInspector]
		private float[] lowEndCullDistances;

		[SerializeField]
		[HideInInspector]
		private float[] cullDistances;

		private Camera cam;



		protected void Start() {
			this.cam = GetComponent<Camera>();
			this.SetDistances();
		}


		private void SetDistances()
		{
			this.cam.layerCullDistances = this.lowEndCullDistances;
		}
	}
}
