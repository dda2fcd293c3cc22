/*
 * Pauses the editor twice, once in Awake and again in Start.
 */
using UnityEngine;

public class DebugBreakOnStart : MonoBehaviour {

    void Awake()
    {
        Debug.Break();
    }

	void Start () {
        Debug.Break();
	}

    void Update()
    {
            
    }
}
