/*
 * Shows or hides this GameObject and the listed transforms according to the horizontal distance to
 * the main camera. The distance limit depends on the quality level. A routine started in Awake
 * through the CoroutineService checks the distance every frame, and OnDestroy stops every routine
 * registered under this component.
 */
using System.Collections;

using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace GalvaVik
{
	public class DisableAtDistance : MonoBehaviour
	{
		[SerializeField]
		private Transform[] toDisableGameObjects;

		private Transform trans;
		private GameObject go;
		private Transform camTrans;
		private CoroutineService coroutineService;

		/// <summary>
		/// Indexed by quality level, so level 0 gives 20, level 1 gives 60, and level 2 and above
		/// gives 120 because the getter clamps the index.
		/// </summary>
		private readonly float[] DISABLE_DISTANCES = new float[] { 20F, 60F, 120F };



		private float disableDistance {
			get {
				int qualityLevel = QualitySettings.GetQualityLevel();
				return DISABLE_DISTANCES[Mathf.Min(qualityLevel, DISABLE_DISTANCES.Length - 1)];
			}
		}



		protected void Awake() {
			this.trans = GetComponent<Transform>();
			this.go = this.gameObject;
			this.coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
			this.coroutineService.StartCoroutine(this.HandleCullingRoutine(), this);
		}

		protected void OnDestroy() {
			this.coroutineService.StopContext(this);
		}


		private IEnumerator HandleCullingRoutine()
		{
			// Waits one frame before the first read of Camera.main.
			yield return null;

			while (this.trans != null) {
				if (this.camTrans == null) {
					this.camTrans = Camera.main.transform;
				}

				Vector2 camPos = new Vector2(this.camTrans.position.x, this.camTrans.position.z);
				Vector2 objPos = new Vector2(this.trans.position.x, this.trans.position.z);
				// Y is ignored, and squared lengths are compared to avoid a square root; at
				// quality 1 the object stays active while sqrMagnitude < 3600.
				bool shouldBeActive = (objPos - camPos).sqrMagnitude < this.disableDistance * this.disableDistance;

				// SetActive is called only when the state actually changes.
				if (shouldBeActive && !this.go.activeSelf) {
					this.go.SetActive(true);
					foreach (Transform target in this.toDisableGameObjects) {
						target.gameObject.SetActive(true);
					}
				}
				else if (!shouldBeActive && this.go.activeSelf) {
					this.go.SetActive(false);
					foreach (Transform target in this.toDisableGameObjects) {
						target.gameObject.SetActive(false);
					}
				}

				yield return null;
			}
		}
	}
}
