/*
 * Moves the object forward along its own axis at vroomSpeed units per second.
 */
using UnityEngine;

public class VehicleMove : MonoBehaviour {

	[SerializeField]
	private float vroomSpeed = 12f;

	void Start () {

	}

	void Update () {
		transform.Translate(Vector3.forward * vroomSpeed * Time.deltaTime);
	}
}
