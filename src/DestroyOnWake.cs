/*
 * Destroys its own GameObject as soon as it awakes.
 */
using UnityEngine;

public class DestroyOnWake : MonoBehaviour {

	void Awake ()
    {
        Destroy(gameObject);
	}
}
