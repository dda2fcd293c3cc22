/*
 * Gives the object a random local Z rotation at start.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour {
    void Start()
    {
		Transform trans = transform;
        trans.localEulerAngles = new Vector3(trans.localEulerAngles.x, trans.localEulerAngles.y, Random.Range(0f, 360f));
    }
}
