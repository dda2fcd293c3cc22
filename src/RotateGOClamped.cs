/*
 * Turns this object's local rotation by a fixed Euler step roughly every minTimeStep seconds. When
 * startRotationCache names a key, the latest angles are stored in a static dictionary shared by
 * all instances, so a new instance with the same key resumes from that orientation instead of the
 * initial one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;


public class RotateGOClamped: MonoBehaviour {

	[SerializeField] private float X_Rot = 0f;
	[SerializeField] private float Y_Rot = 0f;
	[SerializeField] private float minTimeStep = 0.2f;
	[SerializeField] private float Z_Rot = 45f;

	[SerializeField]private string startRotationCache = string.Empty;
	private static Dictionary<string, Vector3> rotationCache = new Dictionary<string, Vector3> ();

	private IEnumerator Start() {
	
		Transform trans = transform;

		if(string.IsNullOrEmpty(startRotationCache) || rotationCache.ContainsKey(startRotationCache) == false) {
			SetStartRot(trans);
		} else {
			trans.localRotation = Quaternion.Euler(rotationCache[startRotationCache]);
		}


		while(enabled) {
			Timer t = new Timer(minTimeStep, true);
			while(t) {
				yield return null;
			}


			Vector3 rot = new Vector3(X_Rot, Y_Rot, Z_Rot);
			trans.localRotation = trans.localRotation * Quaternion.Euler(rot);
			if(string.IsNullOrEmpty(startRotationCache) == false) {
				rotationCache[startRotationCache] = trans.localEulerAngles;
			}
			yield return null;
		}

	}


	private void SetStartRot(Transform trans) {
		// Without a main camera, the initial rotation is not applied and nothing is cached.
		if(trans == null || Camera.main == null) {
			return;
		}
			
		Vector3 startRotation = new Vector3(X_Rot, Y_Rot, Z_Rot);
		trans.localRotation = Quaternion.Euler(startRotation);
		if(string.IsNullOrEmpty(startRotationCache) == false) {
			// Add only runs when Start found the key absent, so it cannot collide.
			rotationCache.Add(startRotationCache, startRotation);
		}

	}



}
